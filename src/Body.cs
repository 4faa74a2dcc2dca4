/*
 * Gives this fight collider an attack list holding only "head", overriding the base list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Body : FightCollider
{
    protected override List<string> getAttackList()
    {
        List<string> attackList = new List<string>();
        attackList.Add("head");
        return attackList;
    }
}
