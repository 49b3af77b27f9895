/*
 * Stores the current GameState, which menu code sets before loading a scene.
 */
using UnityEngine;

public class GameManag : MonoBehaviour
{
    public enum GameState
    {
        Menu,
        Tutorials,
        InGame
    }

    public GameState gameState;
}
