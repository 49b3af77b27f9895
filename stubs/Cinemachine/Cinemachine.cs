// Stand-in for Cinemachine: virtual cameras with their lens, Follow and LookAt targets, the POV
// stage turned by the look axes, the tracked-dolly stage as data, and the brain's part: each frame,
// after the scripts' Update, the Main Camera takes the pose and lens of the live virtual camera.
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
    }

    [Serializable]
    public struct AxisState
    {
        public float Value;
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    /// <summary>Turns its virtual camera with the input axes "Mouse X" and "Mouse Y" at a fixed
    /// speed, the vertical axis clamped, from the values the scripts give the axes.</summary>
    public class CinemachinePOV : CinemachineComponentBase
    {
        const float MaxSpeed = 300, VerticalRange = 70;
        public AxisState m_HorizontalAxis, m_VerticalAxis;

        internal void Turn()
        {
            m_HorizontalAxis.Value = Mathf.Repeat(m_HorizontalAxis.Value + Input.GetAxis("Mouse X") * MaxSpeed * Time.deltaTime + 180, 360) - 180;
            m_VerticalAxis.Value = Mathf.Clamp(m_VerticalAxis.Value - Input.GetAxis("Mouse Y") * MaxSpeed * Time.deltaTime, -VerticalRange, VerticalRange);
            transform.rotation = Quaternion.Euler(m_VerticalAxis.Value, m_HorizontalAxis.Value, 0);
        }
    }

    public class CinemachineTrackedDolly : CinemachineComponentBase
    {
        public float m_PathPosition;
    }

    /// <summary>A virtual camera; its pipeline stages are components on the same object. With a
    /// Follow target it keeps the offset it has from it when it first runs; with a LookAt target and
    /// no POV it aims at it. The live one is the active one enabled last.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60 };
        public Transform LookAt, Follow;
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();

        static int enabledCount;
        int enabledOrder;
        Vector3? followOffset;

        void OnEnable() => enabledOrder = ++enabledCount;

        /// <summary>The brain's part, run by the frame loop after Update.</summary>
        internal static void Step()
        {
            List<CinemachineVirtualCamera> active = FindObjectsOfType<CinemachineVirtualCamera>().Where(v => v.enabled).ToList();
            foreach (CinemachineVirtualCamera vcam in active)
            {
                if (vcam.Follow != null)
                {
                    vcam.followOffset ??= vcam.transform.position - vcam.Follow.position;
                    vcam.transform.position = vcam.Follow.position + vcam.followOffset.Value;
                }
                CinemachinePOV pov = vcam.GetComponent<CinemachinePOV>();
                if (pov != null) pov.Turn();
                else if (vcam.LookAt != null && vcam.LookAt.position != vcam.transform.position)
                    vcam.transform.rotation = Quaternion.LookRotation(vcam.LookAt.position - vcam.transform.position);
            }
            CinemachineVirtualCamera live = active.OrderByDescending(v => v.enabledOrder).FirstOrDefault();
            Camera main = Camera.main;
            if (live == null || main == null) return;
            main.transform.position = live.transform.position;
            main.transform.rotation = live.transform.rotation;
            main.fieldOfView = live.m_Lens.FieldOfView;
        }
    }
}
