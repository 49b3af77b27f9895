/*
 * Serializable pairing of a camera with its rotation mode and a volume.
 */
using System;
using UnityEngine;

[Serializable]
public class MSACC_CameraType
{
    public Camera _camera;
    public TipoRotac rotationType;
    public float volume = 1;
    public enum TipoRotac
    {
        LookAtThePlayer,
        FollowPlayer
    }
}
