/*
 * Abstract fighter base that keeps HP, a combo counter, hit effects and a global slow-motion pulse
 * shared by the player and AI subclasses. A hit enters through onAttack on the attacker, which
 * updates its combo, calls the combo and hit-effect hooks, and applies scaled damage to the target
 * through damageFromAttack, which in turn calls the subclass onDamage. It then slows
 * Time.timeScale for every object in the scene and finally calls the single registered listener.
 * expose scatters the direct child rigidbodies, and changeMaterial recolours a whole hierarchy.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public abstract class Man : MonoBehaviour {

    [HideInInspector]
    public Character character;


    protected const float PLAY_FORCE = 11f;
    protected const float PLAY_FORCE_WEAPON = 8f;
    protected const float COLLISION_BOUNDS_FORCE = 350f;
    protected const float COMBO_TIME_INTERVAL = 5f;
    protected const float EXPLOSION_FORCE = 30f;
    protected const float MAX_SPEED = 12f;

    public const float ENDLESS_HP_INIT = 10f;
    public const float ENDLESS_HP_INCRESE = 4f;
    public const float HPMax = 100f;

    public float sensitivity = 1;
    public float HP = 100;
    public float HP_BASE = 100;

    [HideInInspector]
    public List<string> attackAvoid = new List<string>();

    [HideInInspector]
    public float damageRate = 1;

    /// <summary>
    /// Signature of the single listener that onAttack calls after damage has been applied, with the
    /// same arguments onAttack received.
    /// </summary>
    public delegate void AttackEvent(Man target, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos);




    private GameObject headKick;
    private GameObject bodyKick;

    /// <summary>
    /// Number of hits in the current streak; it is reset when the window expires, when the target
    /// changes, or when this fighter is hit.
    /// </summary>
    private int combo;

    private Man lastAttackMan;
    private float lastAttackTime;

    private AttackEvent attackEvent;

    void Awake() {
        headKick = Resources.Load<GameObject>("Prefabs/headKick");
        bodyKick = Resources.Load<GameObject>("Prefabs/bodyKick");
    }

    /// <summary>
    /// Keeps one listener only; each call replaces the previous one, and passing null turns
    /// notification off.
    /// </summary>
    public void setAttackListener(AttackEvent listener) {
        attackEvent = listener;
    }



    /// <summary>
    /// Being hit breaks the victim's own streak, and its per-fighter damageRate is the last
    /// multiplier applied before the subclass decides what the damage does.
    /// </summary>
    private void damageFromAttack(Man damageFrom, float damage) {
        combo = 0;
        onDamage(damageFrom, damage * damageRate);
    }

    public abstract void onDamage(Man damageFrom, float damage);

    /// <summary>
    /// lastAttackTime moves only when a window expires, so the 5-second window runs from the first
    /// hit of a streak rather than from the latest one.
    /// </summary>
    public virtual void onAttack(Man target, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos) {

        float curTime = Time.realtimeSinceStartup;
        float timeDiff = curTime - lastAttackTime;

        // Example: hits at 10, 12 and 14 seconds give combos 1, 2 and 3. A hit at 15.5 is 5.5
        // seconds after 10, so the counter restarts at 1 and the new window starts at 15.5.
        if (timeDiff >= COMBO_TIME_INTERVAL) {
            lastAttackTime = curTime;
            combo = 0;
        }

        if (lastAttackMan != target) {
            combo = 0;
        }

        combo++;

        // The hook first fires on the second hit of a streak and then on every later hit, with the
        // running count.
        if (combo >= 2) {
            onCombo(target, targetCollision, combo, hitPos);
        }

        if (targetCollision.gameObject.CompareTag("head")) {
            onKickTargetHead(target, hitPos);
        }
        else if (targetCollision.gameObject.CompareTag("body")) {
            onKickTargetBody(target, hitPos);
        }
        
        // Damage is multiplied three times. Example: attackDamage 10 on a part with damageRate 1.5
        // against a fighter with damageRate 1 deals 15.
        target.damageFromAttack(this, ownerCollission.attackDamage * targetCollision.damageRate);
        slowdown();

        lastAttackMan = target;


        if (attackEvent != null) {
            attackEvent(target, targetCollision, ownerCollission, hitPos);
        }

    }

    public void playCollisionSound(FightCollider mine, FightCollider other) {

        // A collision stays silent if either side lists the other owner's tag in its attackAvoid.
        if (attackAvoid.Contains(other.owner.gameObject.tag) || other.owner.attackAvoid.Contains(gameObject.tag)) {
            return;
        }
        
        int index = SoundHelper.getSoundIndex(mine.tag, other.tag);

        SoundManager.instance.playCollision(index);

    }

    /// <summary>
    /// Maps a pair of collider tags to a collision sound number that does not depend on the order
    /// of the two tags.
    /// </summary>
    private static class SoundHelper {
        private static List<string> tagIndex = new List<string>();

        static SoundHelper() {
            tagIndex.Add("head");
            tagIndex.Add("body");
            tagIndex.Add("bodyAttack");
            tagIndex.Add("weaponBody");
            tagIndex.Add("weaponAttack");
            tagIndex.Add("bodyWeaponAttack");

        }


        /*不同碰撞之间的拍击声不同
         * 两个标签的序号各加1，较小的作十位、较大的作个位，组成声音序号。
         */
        public static int getSoundIndex(string tag1, string tag2) {
            // A tag outside the list gives IndexOf -1, which becomes digit 0. For example, an
            // unknown tag paired with "body" gives 0*10+2 = 2.
            int t1 = tagIndex.IndexOf(tag1);
            int t2 = tagIndex.IndexOf(tag2);

            if (t1 > t2) {
                return (t2 + 1) * 10 + (t1 + 1);
            } else {
                return (t1 + 1) * 10 + (t2 + 1);
            }

        }

    }



    public abstract void onCollission(Man target);

    public virtual void onCombo(Man target, FightCollider targetCollision, int combo, Vector3 hitPos) {
        
    }

    /// <summary>
    /// The prefab is loaded here again when the field is still null, so the effect spawns even if
    /// Awake did not fill the field, for example when a subclass declares its own Awake.
    /// </summary>
    public virtual void onKickTargetHead(Man target, Vector3 hitPos) {
        if (headKick == null) {
            headKick = Resources.Load<GameObject>("Prefabs/headKick");
        }
        Instantiate(headKick, hitPos, Quaternion.identity);


    }

    public virtual void onKickTargetBody(Man target, Vector3 hitPos) {
        if (bodyKick == null) {
            bodyKick = Resources.Load<GameObject>("Prefabs/bodyKick");
        }
        Instantiate(bodyKick, hitPos, Quaternion.identity);

    }

    /// <summary>
    /// Cancelling first means a new hit restarts the timer instead of stacking resets. Invoke
    /// counts scaled time, so 0.2 seconds at scale 0.4 lasts about 0.5 real seconds.
    /// </summary>
    private void slowdown() {
        Time.timeScale = 0.4f;
        CancelInvoke("resetTimeScale");
        Invoke("resetTimeScale", 0.2f);
        SoundManager.instance.noSlowdown();

    }

    private void resetTimeScale() {
        Time.timeScale = 1.0f;
    }


    /// <summary>
    /// For each direct child with a Rigidbody2D, turns off its fight collider and joints so the
    /// body falls apart, then pushes that child away from the root.
    /// </summary>
    protected void expose() {
        for (int i = 0; i < transform.childCount; i++) {
            GameObject go = transform.GetChild(i).gameObject;

            Rigidbody2D rb = go.GetComponent<Rigidbody2D>();

            if (rb) {
                FightCollider collider = go.GetComponent<FightCollider>();

                if (collider) {
                    collider.active = false;
                }

                FixedJoint2D fixJoint = go.GetComponent<FixedJoint2D>();
                if (fixJoint) {
                    fixJoint.enabled = false;
                }

                HingeJoint2D hingeJoint = go.GetComponent<HingeJoint2D>();
                if (hingeJoint) {
                    hingeJoint.enabled = false;
                }
                
                // The offset is not normalized, so the push grows with distance. A child 0.5 units
                // from the root receives a force of 15, applied at the root's position.
                rb.AddForceAtPosition((go.transform.position - transform.position) * EXPLOSION_FORCE, transform.position);

            }

        }

    }

    public bool isAlive() {

        return HP > 0;
    }



    /// <summary>
    /// Walks the hierarchy depth-first and sets the material on every SpriteRenderer found. A null
    /// object stops only that branch.
    /// </summary>
    public static void changeMaterial(GameObject go, Material material) {
        if (go == null) {
            return;
        }

        SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
        if (sprite) {
            sprite.material = material;
        }

        if (go.transform.childCount == 0) {
            return;
        }

        for (int i = 0; i < go.transform.childCount; i++) {
            changeMaterial(go.transform.GetChild(i).gameObject, material);
        }

    }
}
