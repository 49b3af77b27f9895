/*
 * Fills one end-of-match stat card from a GamePlayer: a preview render of the character in its
 * "Win" pose, a sport icon, the player name and the goal, tackle and charged-base counts.
 */
using UnityEngine;
using UnityEngine.UI;


public class StatPlayer : MonoBehaviour
{
    public Text playerName;
    public Text goal;
    public Text tacklehit;
    public Text basesCharged;

    public Sprite[] icons;
    public Image imageSport;
    
    public RawImage imagePlayer;

    GamePlayer gamePlayer;
    PreviewChar previewChar;

    /// <summary>
    /// Set from outside; VictoryDisplay waits for it before showing the next card.
    /// </summary>
    public bool endAnim;
    
    // Start is called before the first frame update
    void Start()    {
        
    }

    // Update is called once per frame
    void Update()    {
        
    }

    public void SetDisplayStat(GamePlayer _gamePlayer) {
        gamePlayer = _gamePlayer;
        previewChar = PreviewCharacterManager.sInstance.GetPreview(gamePlayer.charId , gamePlayer.team.idTeam, "Win");
        imagePlayer.texture = previewChar.GetRenderTexture();

        // The icon index is the sport's numeric value minus one, so sport value 1 uses icons[0].
        imageSport.sprite = icons[(int)gamePlayer.typeSports -1];

        playerName.text = gamePlayer.playerName;
        goal.text = gamePlayer.goalScored.ToString();
        tacklehit.text = gamePlayer.nbTackleHit.ToString();
        basesCharged.text = gamePlayer.nbBaseCharged.ToString();
    }
}
