/*
 * Pools visual effect objects by EffectPrefabType under one persistent instance. GetObject hands
 * back an inactive copy, and GetObjectInPos also places and activates it. A request reuses any
 * inactive entry of that type, and otherwise instantiates the prefab matched in the pools list as
 * a child of this object. The new-game and main-menu events each deactivate every pooled effect
 * still alive, so all of them can be reused.
 */
using System.Collections.Generic;
using DemoObserver;
using UnityEngine;

public class EffectFactory : MonoBehaviour
{
    public static EffectFactory instance;
    public List<EffectPool> pools;
    public Dictionary<EffectPrefabType, List<GameObject>> poolers;
    private Vector2 camSize;
    private void Awake()
    {
        // The first instance becomes the shared one and survives scene loads; any later copy
        // destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        poolers = new Dictionary<EffectPrefabType, List<GameObject>>();
    }
    // Start is called before the first frame update
    void Start()
    {
        this.RegisterListener(EventID.OnLoadNewGame, (_) => OnLoadNewGame());
        this.RegisterListener(EventID.OnLoadMainMenu, (_) => OnLoadMainMenu());
        camSize = Resolution.screenInWorldPoint;
    }

    void OnLoadMainMenu()
    {
        foreach (var item in poolers.Keys)
        {
            foreach (var effect in poolers[item])
            {
                if (effect != null)
                {
                    effect.SetActive(false);
                }
            }
        }
    }

    void OnLoadNewGame()
    {
        foreach (var item in poolers.Keys)
        {
            foreach (var effect in poolers[item])
            {
                if (effect != null)
                {
                    effect.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns an inactive object that the caller must activate. A type requested for the first
    /// time gets a new list seeded with one fresh instance.
    /// </summary>
    public GameObject GetObject(EffectPrefabType type)
    {
        GameObject result = null;
        if (!poolers.ContainsKey(type))
        {
            poolers.Add(type, new List<GameObject>());
            result = Instantiate(GetPrefab(type));
            poolers[type].Add(result);
            result.transform.SetParent(transform);
            result.SetActive(false);
            return result;
        }
        foreach (var effect in poolers[type])
        {
            // Entries destroyed elsewhere stay in the list as null and are skipped; an active
            // entry counts as in use.
            if (effect != null && !effect.activeInHierarchy)
            {
                return effect;
            }
        }
        result = Instantiate(GetPrefab(type));
        result.transform.SetParent(transform);
        result.SetActive(false);
        poolers[type].Add(result);
        return result;
    }

    public GameObject GetObjectInPos(EffectPrefabType type, Vector3 pos)
    {
        GameObject effect = GetObject(type);
        effect.transform.position = pos;
        effect.SetActive(true);
        return effect;
    }

    /// <summary>
    /// Linear search of the inspector list: the first matching entry wins, and null is returned
    /// when none matches.
    /// </summary>
    public GameObject GetPrefab(EffectPrefabType type)
    {
        foreach (var pool in pools)
        {
            if (pool.type == type)
            {
                return pool.prefab;
            }
        }
        return null;
    }
}
