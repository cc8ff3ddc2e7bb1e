// Stand-in for the game engine: scene objects and their components.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // The object enters the loaded scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            FrameLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.Find(c => c is T);
        }

        /// <summary>
        /// A tag that no object carries gives null, as in Unity. A tag that is not defined also
        /// gives null here, whereas Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FrameLoop.objects.Find(o => o.tag == tag);
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine to its first yield now; the frame loop resumes it.
        public void StartCoroutine(IEnumerator routine)
        {
            FrameLoop.Resume(new FrameLoop.Routine { owner = this, body = routine });
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component
    {
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        /// <summary>
        /// Here the ray starts at the screen point itself with z 0 and always points along +z.
        /// Unity casts it from the camera through that point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 point)
        {
            return new Ray(new Vector3(point.x, point.y, 0), new Vector3(0, 0, 1));
        }
    }

    // Animations are not played: the stand-in takes the calls.
    public class Animator : Behaviour
    {
        public int layerCount = 1;

        public void SetLayerWeight(int layer, float weight)
        {
        }

        public void SetBool(string name, bool value)
        {
        }
    }

    // Sound is not played: the names of the clips that begin are kept for the host.
    public class AudioSource : Behaviour
    {
        public static readonly List<string> started = new List<string>();
        public AudioClip clip;

        public void Play()
        {
            if (clip != null) started.Add(clip.name);
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip oneShot, float volume)
        {
            if (oneShot != null) started.Add(oneShot.name);
        }
    }

    public static class Physics
    {
        // Hits the nearest object with a Collider within 0.5 of the ray in x and y.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            float nearest = float.MaxValue;
            // The ray's direction is ignored and each object counts as one point. Unity tests the
            // colliders' shapes along the ray.
            foreach (GameObject o in FrameLoop.objects)
            {
                Vector3 p = o.transform.position;
                float distance = p.z - ray.origin.z;
                if (o.GetComponent<Collider>() != null && Math.Abs(p.x - ray.origin.x) <= 0.5f
                    && Math.Abs(p.y - ray.origin.y) <= 0.5f && distance >= 0 && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hit.transform = o.transform;
                }
            }
            return hit.transform != null;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }
}
