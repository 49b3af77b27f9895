/*
 * Dresses a player in their team's materials. Each clothes mesh i gets material i from the chosen
 * team array. The X-ray mesh then has some of its material slots replaced from that same array and
 * is moved to the team's X-ray layer. A mesh with exactly 4 materials uses the man's slot layout;
 * any other count uses the woman's.
 */
using UnityEngine;

public class TeamColor : MonoBehaviour
{
    public enum ManClothesOrder
    {
        /// <summary>
        /// The values are indices into the team material arrays. Index 0 is used directly in
        /// SetTeamColor for material slot 1.
        /// </summary>
        PANTS = 1,
        TOP   = 2,
        GLOVES= 3,
        HAIR  = 4,
        SHOES = 5
    }

    public enum WomanClothesOrder
    {
        W_PANTS = 1,
        W_SHOES = 2,
        W_TOP   = 3,
    }
    public GameObject XrayVisibleMesh;

    public Material[] blueTeamClothes;

    public Material[] redTeamClothes;

    public GameObject[] clothes;


    public void SetTeamColor(bool _blue = true)
    {
        if(_blue)
        {
            for(int i = 0; i < clothes.Length; i++)
            {
                // The team arrays must be at least as long as clothes, since index i pairs mesh i
                // with material i.
                clothes[i].GetComponent<SkinnedMeshRenderer>().material = blueTeamClothes[i];
            }
            // The materials getter returns an array copy, so the edited array is assigned back
            // after the switch.
            Material[] materials = XrayVisibleMesh.GetComponent<SkinnedMeshRenderer>().materials;
            switch (materials.Length)
            {
                // Man layout example: slot 3 gets array index 1 (PANTS), slot 2 gets index 2
                // (TOP), slot 1 gets index 0.
                case 4:
                    materials[3] = blueTeamClothes[(int)ManClothesOrder.PANTS];
                    materials[2] = blueTeamClothes[(int)ManClothesOrder.TOP];
                    materials[1] = blueTeamClothes[0];
                    break;

                default:
                    // Woman layout: slot 2 gets index 1 (W_PANTS), slot 5 gets index 2, slot 1
                    // gets index 0, so this mesh needs at least six material slots.
                    materials[2] = blueTeamClothes[(int)WomanClothesOrder.W_PANTS];
                    materials[5] = blueTeamClothes[2];
                    materials[1] = blueTeamClothes[0];
                    break;
            }
            XrayVisibleMesh.GetComponent<SkinnedMeshRenderer>().materials = materials;
            // The blue team goes on the "Xray-teamB" layer.
            XrayVisibleMesh.layer = LayerMask.NameToLayer("Xray-teamB");
        }
        else
        {
            // Same steps as the blue branch, using the red materials and the "Xray-teamA" layer.
            for (int i = 0; i < clothes.Length; i++)
            {
                clothes[i].GetComponent<SkinnedMeshRenderer>().material = redTeamClothes[i];
            }
            Material[] materials = XrayVisibleMesh.GetComponent<SkinnedMeshRenderer>().materials;
            switch (materials.Length)
            {
                case 4:
                    materials[3] = redTeamClothes[(int)ManClothesOrder.PANTS];
                    materials[2] = redTeamClothes[(int)ManClothesOrder.TOP];
                    materials[1] = redTeamClothes[0];
                    break;

                default:
                    materials[2] = redTeamClothes[(int)WomanClothesOrder.W_PANTS];
                    materials[5] = redTeamClothes[2];
                    materials[1] = redTeamClothes[0];
                    break;
            }
            XrayVisibleMesh.GetComponent<SkinnedMeshRenderer>().materials = materials;
            XrayVisibleMesh.layer = LayerMask.NameToLayer("Xray-teamA");
        }
    }
}
