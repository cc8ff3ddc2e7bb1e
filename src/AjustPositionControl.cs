using System;
using UnityEngine;
using System.Collections;

// Moves the character to where it talks, as CameraControl moves the camera.
[System.Serializable]
public class AjustPositionControl : CameraControl
{
    public virtual IEnumerator AjustPosition()
    {
        return InitiateMove();
    }
}
