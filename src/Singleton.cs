/*
 * Lazily creates T on first access, on a new GameObject that survives scene loads. Unity's null
 * check also recreates it after it has been destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;
    public static T Instance
    {
        get
        {
            if(instance == null)
            {
                GameObject singletonObject = new GameObject("Singleton " + typeof(T).Name);
                instance = singletonObject.AddComponent<T>();
                DontDestroyOnLoad(singletonObject);
            }
            return instance;
        }
    }

}
