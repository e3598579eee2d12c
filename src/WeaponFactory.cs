/*
 * Pools projectiles by WeaponType. GetObject reuses the first inactive pooled object: it cancels
 * that object's pending return, restores its Rigidbody2D and collider, hands the body to Bullet
 * and activates it. If every pooled object is busy, it instantiates a new copy. ReturnPool
 * schedules a delayed deactivation that parks the object at the origin under this factory. The
 * load events only deactivate pooled objects, so they stay available for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using DemoObserver;
using UnityEngine;

public class WeaponFactory : MonoBehaviour, IFactory<WeaponType>
{
    #region Singleton
    /// <summary>
    /// Every Awake overwrites this, so the last instance to wake is the one used.
    /// </summary>
    public static WeaponFactory instance;

    #endregion

    #region Public Variables

    public List<WeaponPool> pools;
    public Dictionary<WeaponType, List<GameObject>> poolers;

    #endregion

    #region Private Variables

    /// <summary>
    /// Set on application quit; after that, ReturnPool schedules nothing.
    /// </summary>
    bool check;

    /// <summary>
    /// Each object's pending return, stopped when a new shot takes the object before it runs.
    /// </summary>
    Dictionary<GameObject, Coroutine> returns = new Dictionary<GameObject, Coroutine>();

    #endregion

    #region Awake

    private void Awake()
    {
        instance = this;
        poolers = new Dictionary<WeaponType, List<GameObject>>();
    }

    #endregion

    #region at Start
    private void Start()
    {
        this.RegisterListener(EventID.OnLoadNewGame, _ => OnLoadNewGame());
        this.RegisterListener(EventID.OnLoadMainMenu, _ => OnLoadMainMenu());
    }

    #endregion

    #region Loader

    void OnLoadNewGame()
    {
        //clear map
        foreach (WeaponType type in poolers.Keys)
        {
            foreach (GameObject obj in poolers[type])
            {
                // The null check skips entries whose objects have been destroyed; the rest stay
                // pooled but inactive.
                if(obj != null)
                    obj.SetActive(false);
            }
        }
    }

    void OnLoadMainMenu()
    {
        //clear map
        foreach (WeaponType type in poolers.Keys)
        {
            foreach (GameObject obj in poolers[type])
            {
                if(obj != null)
                    obj.SetActive(false);
            }
        }
    }

    #endregion

    #region functions

    public WeaponType GetEnumType(TurnInfor turn)
    {
        // Always Arrow, whatever the turn holds.
        return WeaponType.Arrow;
    }

    public GameObject GetObject(WeaponType type)
    {
        GameObject result = null;

        // there is no type in dictionary
        if (!poolers.ContainsKey(type))
        {
            // The first request for a type creates its list and returns the fresh copy in the
            // prefab's own active state, with no physics setup.
            poolers.Add(type, new List<GameObject>());

            result = Instantiate(GetPrefab(type));
            poolers[type].Add(result);

            result.transform.SetParent(transform);
            return result;
        }

        foreach (var obj in poolers[type])
        {
            // An inactive object counts as free.
            if (obj != null && !obj.activeInHierarchy)
            {
                result = obj;
                // Stops an earlier return so it cannot hide the reused object mid-flight, e.g. a 3
                // s return taken again after 1 s would otherwise vanish 2 s into its new shot.
                if (returns.TryGetValue(result, out Coroutine pending) && pending != null)
                {
                    StopCoroutine(pending);
                }

                var physic = result.GetComponent<Rigidbody2D>();
                if (physic == null)
                {
                    // Re-added when the object no longer has a Rigidbody2D.
                    physic = result.AddComponent<Rigidbody2D>();
                }
                result.GetComponent<Collider2D>().enabled = true;
                result.transform.SetParent(transform);

                result.GetComponent<Bullet>().SetPhysic(physic);
                result.SetActive(true);
                return result;
            }
        }

        // Every pooled object is active, so the pool grows by one.
        result = Instantiate(GetPrefab(type));
        poolers[type].Add(result);
        result.transform.SetParent(transform);

        return result;
    }

    public GameObject GetPrefab(WeaponType type)
    {
        foreach (var item in pools)
        {
            if(item.type == type)
                return item.prefab;
        }
        return null;
    }

    /// <summary>
    /// Deactivates obj after time seconds and parks it under this factory at the origin, unless a
    /// new shot takes it from the pool first.
    /// </summary>
    public void ReturnPool(GameObject obj, float time)
    {
        if (obj != null && !check)
        {
            // Replaces any earlier entry for obj, so only the latest return is tracked and can be
            // stopped.
            returns[obj] = StartCoroutine(Return(obj, time));
        }
    }

    IEnumerator Return(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        // The object may have been destroyed during the wait.
        if (obj != null)
        {
            obj.SetActive(false);
            obj.transform.SetParent(transform);
            obj.transform.position = Vector3.zero;
        }
    }
    #endregion
    
    private void OnApplicationQuit()
    {
        check = true;
    }
    private void OnDestroy()
    {
        // Cancels every pending return when the factory goes away.
        StopAllCoroutines();
    }
}
