/*
 * Draws a player's nickname above their SportsMan as world text that turns to face the main
 * camera. Init runs once from Start and decides whether the local client is a spectator or a team
 * member. Each frame, Update then decides whether the text is visible from the global UI flag, the
 * spectator's current view and the distance to the camera.
 */
using UnityEngine;

public class PlayerName3D : MonoBehaviour
{
    TextMesh textMesh;
    MeshRenderer meshRenderer;
    SportsMan sportsMan;
    bool isVisible = false;
    bool isInit = false;
    bool isSpectate = false;
    public float distanceMin = 20.0f;

    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMesh>();
        meshRenderer = GetComponent<MeshRenderer>();
        sportsMan = GetComponentInParent<SportsMan>();
        meshRenderer.enabled = false;
        textMesh.text = sportsMan.photonView.Owner.NickName;
        Init();
    }


    // Update is called once per frame
    void Update()
    {
        if(!isInit)
        {
            return;
        }
        if(!InGameUIManager.sInstance.visible)
        {
            meshRenderer.enabled = false;
            return;
        }
        if(isSpectate)
        {
            if(!NetworkGameManager.sInstance.localGameSpectator.isFree)
            {
                if(NetworkGameManager.sInstance.localGameSpectator.currentView == sportsMan)
                {
                    isVisible = false;
                }
                else
                {
                    isVisible = true;
                }
            }
            else
            {
                isVisible = true;
            }
        }
        else
        {
            isVisible = true;
        }
        // distanceMin works as the farthest distance at which the name shows. Init doubles it for
        // spectators, so the default 20 becomes 40.
        if(Vector3.Distance(transform.position,NetworkGameManager.sInstance.MainCam.transform.position)>distanceMin)
        {
            isVisible = false;
        }
        
        meshRenderer.enabled = isVisible;
        if(isVisible)
        {
            // This turns the text's forward axis away from the camera, the orientation in which a
            // TextMesh reads correctly.
            transform.rotation = Quaternion.LookRotation(transform.position - NetworkGameManager.sInstance.MainCam.transform.position);
        }
    }

    void Init()
    {
        if(isInit)
        {
            return;
        }
        Team playerTeam = null;
        // A client found in no team is treated as a spectator; if several teams match, the last
        // one wins.
        foreach (var team in NetworkGameManager.sInstance.teams)
        {
            if(team.ContainsPlayer(Photon.Pun.PhotonNetwork.LocalPlayer))
            {
                playerTeam = team;
            }
        }
        if(playerTeam == null)
        {
            isSpectate = true;
            distanceMin *= 2.0f;
        }
        else
        {
            isSpectate = false;
            // Team members see names only of teammates other than themselves. For everyone else
            // the object is deactivated, which stops Update.
            if(playerTeam.ContainsPlayer(sportsMan.photonView.Owner)&&sportsMan.photonView.Owner != Photon.Pun.PhotonNetwork.LocalPlayer)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        isInit = true;
    }
}
