using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fighter's part, on one of the fighter's direct children. Contacts with another fighter's
/// parts become attacks or pushes.
/// </summary>
public abstract class FightCollider : MonoBehaviour {

    [HideInInspector]
    public Man owner;

    [HideInInspector]
    public bool active = true;

    public float attackDamage = 10;
    public float damageRate = 1;

    void Start() {
        // The prefab carries both ManAI and ManPlayer and the spawner turns one off after
        // Instantiate, so the owner is only known here.
        foreach (Man man in transform.parent.GetComponents<Man>()) {
            if (man.enabled) {
                owner = man;
            }
        }
    }

    protected abstract List<string> getAttackList();

    void OnCollisionEnter2D(Collision2D collision) {
        FightCollider other = collision.gameObject.GetComponent<FightCollider>();
        if (other == null || other.owner == owner || !active || !other.active) {
            return;
        }

        owner.playCollisionSound(this, other);

        if (getAttackList().Contains(other.tag) && owner.isAlive() && other.owner.isAlive() && !owner.attackAvoid.Contains(other.owner.tag)) {
            owner.onAttack(other.owner, other, this, collision.contacts[0].point);
        }
        else {
            owner.onCollission(other.owner);
        }
    }
}
