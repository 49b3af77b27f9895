// Stand-in for Cinemachine: virtual cameras and their POV and tracked-dolly stages, as data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float NearClipPlane, FarClipPlane;
    }

    [Serializable]
    public struct AxisState
    {
        public float Value;
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachinePOV : CinemachineComponentBase
    {
        public AxisState m_HorizontalAxis, m_VerticalAxis;
    }

    public class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public float m_PathPosition;
    }

    /// <summary>A virtual camera; its pipeline stages are components on the same object.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60, NearClipPlane = 0.3f, FarClipPlane = 1000 };
        public Transform LookAt;
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }
}
