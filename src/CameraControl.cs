using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraControl : MonoBehaviour
{
    public Vector3 targetPosition; // Where the camera ends.
    public float moveTime = 2; // Seconds the move takes.

    // Moves the camera to the target position.
    public virtual IEnumerator InitiateMove()
    {
        Vector3 start = transform.position;
        for (float i = 0.0f; i <= 1.0f; i += (Time.deltaTime * (1.0f / moveTime)))
        {
            transform.position = Vector3.Lerp(start, targetPosition, i);
            yield return null;
        }
        transform.position = targetPosition;
    }
}
