/*
 * Serializable camera settings: follow settings, mouse axis names, the camera switch key, which
 * update loop to use, and a layer-adjust flag.
 */
using System;
using UnityEngine;

[Serializable]
public class MSACC_CameraSetting
{
    public MSACC_SettingsCameraFollow followPlayer;
    public string inputMouseX = "Mouse X", inputMouseY = "Mouse Y", inputMouseScrollWheel = "Mouse ScrollWheel";
    public KeyCode cameraSwitchKey = KeyCode.C;
    public UpdateMode camerasUpdateMode = UpdateMode.LateUpdate;
    public bool ajustTheLayers = true;
    public enum UpdateMode
    {
        Update,
        FixedUpdate,
        LateUpdate
    }
}
