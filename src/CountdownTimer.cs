using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Counts down with the frames and raises OnCountdownTimerHasExpired once at zero. On the master
/// inside a room it also publishes the end time, so that the other clients show the same countdown.
/// </summary>
public class CountdownTimer : MonoBehaviourPunCallbacks
{
    public const string COUNTDOWN_END_TIME = "CountdownEndTime";

    public UnityEvent OnCountdownTimerHasExpired = new UnityEvent();

    private bool isRunning;
    private float timeLeft;

    public void StartCountDown(float seconds)
    {
        timeLeft = seconds;
        isRunning = true;

        if (PhotonNetwork.InRoom && PhotonNetwork.IsMasterClient)
        {
            PhotonNetwork.CurrentRoom.SetCustomProperties(new Hashtable { { COUNTDOWN_END_TIME, PhotonNetwork.Time + seconds } });
        }
    }

    public bool IsRunning()
    {
        return isRunning;
    }

    /// <summary>
    /// Seconds left, 0 once expired.
    /// </summary>
    public float GetCurrentCountdown()
    {
        return timeLeft;
    }

    void Update()
    {
        if (!isRunning)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            isRunning = false;
            OnCountdownTimerHasExpired.Invoke();
        }
    }

    public override void OnRoomPropertiesUpdate(Hashtable changedProps)
    {
        if (PhotonNetwork.IsMasterClient || !changedProps.TryGetValue(COUNTDOWN_END_TIME, out object endTime))
        {
            return;
        }

        timeLeft = Mathf.Max(0, (float)((double)endTime - PhotonNetwork.Time));
        isRunning = timeLeft > 0;
    }
}
