/*
 * Announces each goal with a localized message that stays up for timerON seconds, and can play a
 * random clip from ten loaded from Resources. Start reads the texts for the game language and
 * subscribes OnGoal to the game manager's goal event. OnGoal sets the text, shows it and triggers
 * its animation. Update counts time only while the text is active and hides it once the timer
 * passes timerON.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
public class GoalDisplay : MonoBehaviour
{

    public Text textGoal;
    public float timerON;
    private float timer;
    private string language;
    private string goalScored;
    private string goal;

    public AudioSource source;
    public AudioClip[] clips = new AudioClip[10];

    private VolumeManager volumeManager;
    // Start is called before the first frame update
    void Start()
    {
        volumeManager = Toolbox.Instance.Get<VolumeManager>();
        language = Toolbox.Instance.Get<LanguageManager>().gameLanguage;
        textGoal.gameObject.SetActive(false);
        NetworkGameManager.sInstance.OnGoalScored.AddListener(OnGoal);
        // If several entries share the game language, the last one read sets goalScored and goal.
        foreach (var item in Toolbox.Instance.Get<LanguageManager>().datas["texts"])
        {
            JSONNode subData = item;
            if (language==subData["language"])
            {
                goalScored = subData["goalScored"];
                goal = subData["goal"];
            }
        }
        clips[0] = Resources.Load("Audio/DontLetMeDown") as AudioClip; 
        clips[1] = Resources.Load("Audio/Flo") as AudioClip; 
        clips[2] = Resources.Load("Audio/Flute") as AudioClip;
        clips[3] = Resources.Load("Audio/JohnCena") as AudioClip;
        clips[4] = Resources.Load("Audio/KidsCheering") as AudioClip;
        clips[5] = Resources.Load("Audio/LetsGoHome") as AudioClip;
        clips[6] = Resources.Load("Audio/NeverGonnaGiveUp") as AudioClip;
        clips[7] = Resources.Load("Audio/OnePunch") as AudioClip;
        clips[8] = Resources.Load("Audio/Superstar") as AudioClip;
        clips[9] = Resources.Load("Audio/Coffin") as AudioClip;
    }

    // Update is called once per frame
    void Update()
    {
        if(!textGoal.gameObject.activeInHierarchy)
        {
            return;
        }
        if(timer>timerON)
        {
            timer = 0;
            textGoal.gameObject.SetActive(false);
            return;
        }
        timer += Time.deltaTime;
    }

    void OnGoal(SportsMan player)
    {
        // A null scorer gets the plain goal text. A named scorer gets their name plus the suffix,
        // and their goalScored count rises; scoreboard rows show that count.
        if(player != null)
        {
            textGoal.text = player.gamePlayer.playerName + goalScored;
            player.gamePlayer.goalScored ++;
        }
        else
        {
            textGoal.text = goal;
        }
        textGoal.gameObject.SetActive(true);
        textGoal.GetComponent<Animator>().SetTrigger("Goal");
        NetworkGameManager.sInstance.soundPlayer.StartGoal();
        if(volumeManager.songGoalMore)
        {
            // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
            // 9, matching the ten slots filled in Start.
            source.PlayOneShot(clips[Random.Range(0,10)]);
            source.volume = volumeManager.setVolumeVFX; 
        }
    }

}
