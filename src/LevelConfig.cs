/*
 * Serializable data holders for a level: the player's and each AI fighter's settings, the mission
 * targets, and a weapon body paired with its anchor transform.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelConfig
{
    public List<ManConfig> aiConfig;
    public ManConfig playerConfig;
    public int mission_hp;
    public int mission_time;
}

[System.Serializable]
public class ManConfig
{
    public float DamageRate;
    public float BaseHp;
    public float BodyScale;
    public float AttackChance=95;
    public float WeaponAttackChance=10;
    public float WeaponDefendChance= 10;
    public int MoveInterval;
    public Vector3 pos;

    public ManConfig()
    {
    }

    /// <summary>
    /// Sets only damage, health, scale and position; the three chances keep their field defaults
    /// and MoveInterval stays zero.
    /// </summary>
    public ManConfig(float damageRate, float HPBase, float bodyScale, Vector3 pos)
    {
        this.DamageRate = damageRate;
        this.BaseHp = HPBase;
        this.BodyScale = bodyScale;
        this.pos = pos;
    }
    /// <summary>
    /// Overwrites all three chances at once, replacing the field defaults.
    /// </summary>
    public void setAttackProperty(float attackChance,float weaponAttackChance,float weaponDefendChance)
    {
        this.AttackChance = attackChance;
        this.WeaponAttackChance = weaponAttackChance;
        this.WeaponDefendChance = weaponDefendChance;
    }
}
[System.Serializable]
public class WeaponProp
{
    public Rigidbody2D weapon;
    public Transform anchor;
}
