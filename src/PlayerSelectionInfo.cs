/*
 * Shows one Photon player's name, chosen sport icon and a live character preview on the selection
 * screen. The matching GamePlayer may not exist yet, so Start and Update keep looking it up and
 * call Init once it is found. Init takes a pooled preview and displays its render texture. Photon
 * property updates for this player only set needRefresh; Update applies them through Refresh once
 * the GamePlayer is known.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;
public class PlayerSelectionInfo : MonoBehaviourPunCallbacks
{
    public GamePlayer gamePlayer;
    public Player player;
    public Text nameLabel;

    public Image imageSport;
    public RawImage imagePlayer;
    public Sprite[] icons;

    /// <summary>
    /// Set by the Photon callback and consumed in Update, so several property changes in one frame
    /// cause a single Refresh.
    /// </summary>
    bool needRefresh = false;

    PreviewCharacterManager previewCharacterManager;
    PreviewChar previewChar;
    Animator animator;
    int idChar;

    // Start is called before the first frame update
    void Start()
    {
        transform.localScale = Vector3.one;
        imageSport.enabled = false;
        gamePlayer = NetworkGameManager.sInstance.GetGamePlayerFromPhotonPlayer(player);
        previewCharacterManager = PreviewCharacterManager.sInstance;
        animator = GetComponent<Animator>();
        animator.enabled = false;
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        if(gamePlayer == null)
        {
            gamePlayer = NetworkGameManager.sInstance.GetGamePlayerFromPhotonPlayer(player);
            Init();
        }
        else
        {
            if(needRefresh)
            {
                Refresh();
            }
        }
    }

    void Init()
    {
        if(gamePlayer != null)
        {
            nameLabel.text = gamePlayer.playerName;
            previewChar = previewCharacterManager.GetPreview(gamePlayer.charId,gamePlayer.team.idTeam,"Idle");
            imagePlayer.texture = previewChar.GetRenderTexture();
            idChar = gamePlayer.charId;
        }
    }
    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        if (targetPlayer != player)
        {
            return;
        }
        if (changedProps.ContainsKey("PlayerSportSelection")||changedProps.ContainsKey("PlayerCharacterID"))
        {
            needRefresh = true;
        }
    }

    void Refresh()
    {
        if(gamePlayer.typeSports == PlayerManager.TypeSports.NotSelected)
        {
            imageSport.enabled = false;
        }
        else
        {
            // The icon is shown only when the sport's numeric value is a valid index into icons;
            // otherwise the icon keeps its previous state.
            if(icons.Length>(int)gamePlayer.typeSports)
            {
                if((int)gamePlayer.typeSports>= 0)
                {
                    imageSport.enabled = true;
                    imageSport.sprite = icons[(int)gamePlayer.typeSports];
                }
            }
            if(!animator.enabled)
            {
                animator.enabled = true;
            }
            animator.SetTrigger("Select");
        }
        // The preview mesh is rebuilt only when the character id has changed, and it reuses the
        // same preview object and texture.
        if(idChar != gamePlayer.charId)
        {
            idChar = gamePlayer.charId;
            previewChar.SetMeshPreview(idChar,gamePlayer.team.idTeam,"Idle");
        }
        
        needRefresh = false;
    }
}
