/*
 * Overrides getAttackList to return a new list of the tags "body", "head" and "bodyAttack".
 */
using System.Collections.Generic;

public class WeaponAttack : FightCollider {

    protected override List<string> getAttackList() {
        List<string> list = new List<string>();

		list.Add("body");
		list.Add("head");
		list.Add("bodyAttack");

        return list;
    }
}
