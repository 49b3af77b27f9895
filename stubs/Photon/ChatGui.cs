// Stand-in for the Photon Chat demo's ChatGui: only ShowChannel, which shows the selected channel.
using UnityEngine;
using UnityEngine.UI;

public class ChatGui : MonoBehaviour
{
    public string selectedChannelName;
    public Text CurrentChannelText;

    public void ShowChannel(string channelName)
    {
        if (string.IsNullOrEmpty(channelName)) return;
        selectedChannelName = channelName;
        if (CurrentChannelText != null) CurrentChannelText.text = channelName;
    }
}
