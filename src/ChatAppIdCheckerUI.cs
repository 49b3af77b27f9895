/*
 * Each frame, in edit and play mode, shows a red warning in Description while Photon's Chat AppId
 * is null or empty, and clears the text otherwise.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ChatAppIdCheckerUI : MonoBehaviour
{
    public Text Description;

    public void Update()
    {
        if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
        {
            if (this.Description != null)
            {
                this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }
        }
        else if (this.Description != null)
        {
            this.Description.text = string.Empty;
        }
    }
}
