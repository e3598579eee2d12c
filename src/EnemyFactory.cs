/*
 * Creates enemies for a turn and keeps track of every enemy it creates so they can be destroyed
 * when a level or the menu loads. GetObject(TurnInfor) first rolls a weighted enemy type from the
 * turn's table. It then calls the per-type method, which picks a position from the camera size,
 * instantiates the prefab inactive under this factory, sets up its AI component from the turn's
 * data for that type, and activates it. Both load events destroy every tracked enemy and empty
 * poolers. camSize is only set in Start, so spawns before Start use a zero size.
 */
using System;
using System.Collections.Generic;
using DemoObserver;
using UnityEngine;

public class EnemyFactory : MonoBehaviour, IFactory<EnemyPrefabType>
{
    #region Singleton
    /// <summary>
    /// The first instance to wake claims this; any later one destroys its own GameObject.
    /// </summary>
    public static EnemyFactory instance;
    #endregion

    #region Public Variables

    public List<EnemyPool> pools;
    /// <summary>
    /// Every enemy created by GetObject, keyed by type; it is used to destroy them on load and
    /// never to reuse them.
    /// </summary>
    public Dictionary<EnemyPrefabType, List<GameObject>> poolers;

    #endregion

    #region Private Variables

    /// <summary>
    /// World-space size from Resolution.screenInWorldPoint; the spawn ranges keep a margin of 6
    /// inside it.
    /// </summary>
    Vector2 camSize;

    #endregion

    #region Awake

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroy is deferred to the end of the frame, so the duplicate still assigns poolers
            // below.
            Destroy(gameObject);
        }
        poolers = new Dictionary<EnemyPrefabType, List<GameObject>>();
    }

    #endregion

    #region at start

    private void Start()
    {
        // Both events run the same cleanup: every tracked enemy is destroyed.
        this.RegisterListener(EventID.OnLoadNewGame, _ => OnLoadNewGame());
        this.RegisterListener(EventID.OnLoadMainMenu, _ => OnLoadMainMenu());
        camSize = Resolution.screenInWorldPoint;
    }

    #endregion

    #region Loader

    void OnLoadMainMenu()
    {
        //clear map
        foreach (EnemyPrefabType type in poolers.Keys)
        {
            foreach (GameObject obj in poolers[type])
            {
                Destroy(obj);
            }
        }
        // Cleared only after the loops, because changing a dictionary while enumerating its Keys
        // throws.
        poolers.Clear();
    }

    void OnLoadNewGame()
    {
        //clear map
        foreach (EnemyPrefabType type in poolers.Keys)
        {
            foreach (GameObject obj in poolers[type])
            {
                Destroy(obj);
            }
        }
        // Same cleanup as OnLoadMainMenu.
        poolers.Clear();
    }

    #endregion

    #region functions

    public EnemyPrefabType GetEnumType(TurnInfor turn)
    {
        // Weights are cumulative fractions of 1 matched against Random.value in [0,1]; list order
        // decides which range each type owns.
        var probabilities = turn.enemies;

        float value = UnityEngine.Random.value;
        float currentValue = 0;
        foreach (var enemy in probabilities)
        {
            currentValue += enemy.percentExist;
            // Example: weights 0.5, 0.3, 0.2 and a roll of 0.65 give 0.5 (miss) and then 0.8
            // (hit), so the second entry is chosen.
            if(value <= currentValue)
            {
                return enemy.type;
            }
        }
        // Reached when the weights sum to less than the roll, or when the list is empty.
        return EnemyPrefabType.spear;
    }

    public GameObject GetObject(EnemyPrefabType type)
    {
        GameObject result = null;

        // there is no type in dictionary
        if (!poolers.ContainsKey(type))
        {
            // The first request for a type creates its tracking list.
            poolers.Add(type, new List<GameObject>());

            result = Instantiate(GetPrefab(type));
            poolers[type].Add(result);

            result.transform.SetParent(transform);
            // The object stays inactive so the caller can position and configure it before it is
            // shown.
            result.SetActive(false);

            return result;
        }

        // Later requests also instantiate a new copy, and the tracking list grows with every
        // spawn.
        result = Instantiate(GetPrefab(type));
        result.transform.SetParent(transform);
        result.SetActive(false);
        poolers[type].Add(result);

        return result;
    }

    public GameObject GetObject(TurnInfor turn)
    {
        EnemyPrefabType type = GetEnumType(turn);

        switch (type)
        {
            case EnemyPrefabType.spear:
                return GetSpearEnemy(turn);
            case EnemyPrefabType.bow:
                return GetBowEnemy(turn);
            case EnemyPrefabType.staff:
                return GetStaffEnemy(turn);
            case EnemyPrefabType.sword:
                return GetSwordEnemy(turn);
        }
        // Returned for any type the switch does not handle.
        return null;
    }

    public GameObject GetPrefab(EnemyPrefabType type)
    {
        // The first pools entry with a matching type wins; the method returns null if none
        // matches.
        foreach (var item in pools)
        {
            if (item.type == type)
                return item.prefab;
        }
        return null;
    }

    public void ReturnPool(GameObject obj, float time)
    {
        
    }
    
    public GameObject GetSpearEnemy(TurnInfor turn)
    {
        // Example: with camSize (20,10), x falls in [0,14] and y in [-4,4].
        float posX = UnityEngine.Random.Range(0, camSize.x - 6);
        float posY = UnityEngine.Random.Range(-camSize.y + 6, camSize.y - 6);

        SpearEnemy spearEnemy = turn.spear;

        // Called on the turn's spear data before its helmet flags are read.
        spearEnemy.IsHasHelmet();
        GameObject result = GetObject(EnemyPrefabType.spear);
        result.transform.position = new Vector3(posX, posY);
        SpearAI spearAI = result.GetComponent<SpearAI>();
        spearAI.SetAttribute(spearEnemy.isCanMove(), spearEnemy.isHasHelmet1, spearEnemy.isHasHelmet2);
        result.SetActive(true);

        return result;
    }

    public GameObject GetBowEnemy(TurnInfor turn)
    {
        float posX = UnityEngine.Random.Range(0, camSize.x - 6);
        float posY = UnityEngine.Random.Range(-camSize.y + 6, camSize.y - 6);

        BowEnemy enemy = turn.bow;

        enemy.IsHasShield();

        GameObject result = GetObject(EnemyPrefabType.bow);
        result.transform.position = new Vector3(posX, posY);
        ArrowAI component = result.GetComponent<ArrowAI>();
        component.SetAttribute(enemy.isCanMove(), enemy.isHasApple(), enemy.isHasShield1, enemy.isHasShield2);
        result.SetActive(true);

        return result;
    }

    public GameObject GetStaffEnemy(TurnInfor turn)
    {
        float posX = UnityEngine.Random.Range(0, camSize.x - 6);
        float posY = UnityEngine.Random.Range(-camSize.y + 6, camSize.y - 6);

        StaffEnemy enemy = turn.staff;
        enemy.Check();
        GameObject result = GetObject(EnemyPrefabType.staff);
        MageAI component = result.GetComponent<MageAI>();
        result.transform.position = new Vector3(posX, posY);
        
        // MageAI is explicitly re-enabled before its attributes are set.
        component.enabled = true;
        component.SetAttribute(enemy.isCanTeleport, enemy.isHasShield, enemy.isTwoBall);
        result.SetActive(true);

        return result;
    }

    public GameObject GetSwordEnemy(TurnInfor turn)
    {
        SwordEnemy enemy = turn.sword;
        
        enemy.Check();

        GameObject result = GetObject(EnemyPrefabType.sword);
        // Sword enemies always appear at a fixed spot one unit beyond camSize.x, e.g. (21,-4) for
        // camSize (20,10).
        result.transform.position = new Vector3(camSize.x + 1, -camSize.y + 6);

        SwordAI component = result.GetComponent<SwordAI>();
        component.SetAttribute(enemy.isHasArmor1, enemy.isHasArmor2);
        
        result.SetActive(true);

        return result;
    }

    #endregion
}
