/*
 * Describes one turn as a ScriptableObject asset: an enemy count, a min and max time, weighted
 * enemy types, and per-type chances for extra options. Each per-type class draws one Random.value
 * between 0 and 1 and compares it with running sums of its chances. The options picked in one call
 * therefore exclude each other, and their chances should add up to at most 1. Results go into the
 * object's bool fields, which the next call overwrites.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Turn", menuName = "New Turn")]
public class TurnInfor : ScriptableObject
{
    public int enemyCount;
    public float minTime;
    public float maxTime;
    public List<EnemyInfor> enemies;
    public SpearEnemy spear;
    public BowEnemy bow;
    public StaffEnemy staff;
    public SwordEnemy sword;
}

[System.Serializable]
public class EnemyInfor
{
    public EnemyPrefabType type;
    public float percentExist;
}

[System.Serializable]
public class SpearEnemy
{
    public float canMovePercent;
    public float hasHelmet1Percent;
    public float hasHelmet2Percent;

    public bool isHasHelmet1;
    public bool isHasHelmet2;

    public bool isCanMove()
    {
        // Each call makes a fresh draw, so two calls can give different answers.
        float value = Random.value;
        if (value < canMovePercent)
        {
            return true;
        }
        return false;
    }

    public void IsHasHelmet()
    {
        float value = Random.value;
        isHasHelmet1 = isHasHelmet2 = false;
        // With chances 0.2 and 0.3, a draw below 0.2 gives helmet 1, a draw from 0.2 up to 0.5
        // gives helmet 2, and anything higher gives none.
        if (value < hasHelmet1Percent)
        {
            isHasHelmet1 = true;
        }
        else if (value < hasHelmet1Percent + hasHelmet2Percent)
        {
            isHasHelmet2 = true;
        }
    }
}

[System.Serializable]
public class BowEnemy
{
    public float canMovePercent;
    public float hasApple;
    public float hasShield1;
    public float hasShield2;

    public bool isHasShield1;
    public bool isHasShield2;

    public bool isCanMove()
    {
        float value = Random.value;
        if (value < canMovePercent)
        {
            return true;
        }
        return false;
    }

    public bool isHasApple()
    {
        float value = Random.value;
        // A draw below hasApple gives an apple, so 0.25 means about one enemy in four.
        if(value < hasApple)
        {
            return true;
        }
        return false;
    }

    public void IsHasShield()
    {
        float value = Random.value;
        isHasShield1 = isHasShield2 = false;
        if(value < hasShield1)
        {
            isHasShield1 = true;
        }
        else if(value < hasShield1 + hasShield2)
        {
            isHasShield2 = true;
        }
    }
}

[System.Serializable]
public class StaffEnemy
{
    public float canTeleportPercent;
    public float hasShieldPercent;
    public float twoBallPercent;

    public bool isCanTeleport;
    public bool isHasShield;
    public bool isTwoBall;

    public void Check()
    {
        float value = Random.value;
        // The flags are reset first so no option from the last call survives. Teleport, shield and
        // two-ball are then tried in that order against running sums.
        isCanTeleport = isHasShield = isTwoBall = false;
        if(value < canTeleportPercent)
        {
            isCanTeleport = true;
        }
        else if (value < canTeleportPercent + hasShieldPercent)
        {
            isHasShield = true;
        }
        else if (value < canTeleportPercent + hasShieldPercent + twoBallPercent)
        {
            isTwoBall = true;
        }
    }
}

[System.Serializable]
public class SwordEnemy
{
    public float hasArmor1Percent;
    public float hasArmor2Percent;

    public bool isHasArmor1;
    public bool isHasArmor2;

    public void Check()
    {
        float value = Random.value;
        // Same single-draw scheme: armour 2 is possible only when the draw lands past
        // hasArmor1Percent.
        isHasArmor1 = isHasArmor2 = false;
        if (value < hasArmor1Percent)
        {
            isHasArmor1 = true;
        }
        else if (value < hasArmor1Percent + hasArmor2Percent)
        {
            isHasArmor2 = true;
        }
    }
}
