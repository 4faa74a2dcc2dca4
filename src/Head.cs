/*
 * Overrides getAttackList to return a new list holding only "head".
 */
using System.Collections.Generic;

public class Head : FightCollider {

    protected override List<string> getAttackList() {
        List<string> list = new List<string>();
        list.Add("head");
        return list;
    }
}
