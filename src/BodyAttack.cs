/*
 * Overrides the fight collider's attack list to hold "body" and "head", in that order, built anew
 * on each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class BodyAttack : FightCollider
{

    protected override List<string> getAttackList()
    {
        List<string> attackList = new List<string>();
        attackList.Add("body");
        attackList.Add("head");
        return attackList;
    }
}
