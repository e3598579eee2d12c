/*
 * Serializable inspector entries that pair a prefab with an optional enum key; the factories scan
 * lists of these to find the prefab for a requested type.
 */
using UnityEngine;

[System.Serializable]
public class EnemyPool
{
    public GameObject prefab;
    public EnemyPrefabType type;
}

[System.Serializable]
public class HatPool
{
    public GameObject prefab;
}

[System.Serializable]
public class WeaponPool
{
    public GameObject prefab;
    public WeaponType type;
}

[System.Serializable]
public class ShieldPool
{
    public GameObject prefab;
}

[System.Serializable]
public class EffectPool
{
    public GameObject prefab;
    public EffectPrefabType type;
}
