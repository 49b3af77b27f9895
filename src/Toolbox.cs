/*
 * Service locator built on Singleton. Awake creates six managers, each on its own child
 * GameObject, keyed by type. The Toolbox object persists across scenes, and so do its children.
 * AddManager ignores a type already present, RemoveManager destroys that child, and Get returns
 * null for an unregistered type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Toolbox : Singleton<Toolbox>
{
    private Dictionary<Type, MonoBehaviour> managers = new Dictionary<Type, MonoBehaviour>();

    private void Awake()
    {
        AddManager<SceneManagerBis>();
        AddManager<GameManag>();
        AddManager<AIManager>();
        AddManager<LanguageManager>();
        AddManager<VolumeManager>();
        AddManager<SoundManagerBis>();
    }

    public void AddManager<T>() where T : MonoBehaviour
    {
        if (!managers.ContainsKey(typeof(T)))
        {
            GameObject instance = new GameObject(typeof(T).Name);
            instance.transform.parent = transform;
            managers[typeof(T)] = instance.AddComponent<T>();
        }
    }

    public void RemoveManager<T>() where T : MonoBehaviour
    {
        if (managers.ContainsKey(typeof(T)))
        {
            Destroy(managers[typeof(T)].gameObject);
            managers.Remove(typeof(T));
        }
    }

    public T Get<T>() where T : MonoBehaviour
    {
        if (managers.ContainsKey(typeof(T)))
            return managers[typeof(T)] as T;

        return null;
    }
}
