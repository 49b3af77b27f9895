// The Menu scene (1).
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void Menu()
        {
            MainCamera();
        }
    }
}
