/*
 * Player-controlled fighter driven by drag input. drag stores a normalized direction and selects
 * the weapon whose anchor lies closest to that direction. On each physics step FixedUpdate pushes
 * the torso and that weapon along the drag. The push is stronger when the fighter is turning or
 * slow, limb velocities are pulled toward the torso's heading, and speed is capped. Weapon-tagged
 * hits and combos add coins through Data, and death publishes DIE_MAN and stops all movement
 * forces.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

public class ManPlayer : Man {

    public GameObject forceAnchor;

    public List<WeaponProp> weapons;
    private WeaponProp weaponProp;

    public Image HPSlider;

    public Text comboTip;

    /// <summary>
    /// Limb rigidbodies whose sideways velocity FixedUpdate damps toward the torso's direction of
    /// motion.
    /// </summary>
    public List<Rigidbody2D> bodies;

    //对玩家的操纵
    private Vector3 dragDirection;
    private Rigidbody2D manRb;

    /// <summary>
    /// Set on death. FixedUpdate and switchWeapon check it locally, and ManAI reads it to stop
    /// pushing toward this player.
    /// </summary>
    [HideInInspector]
    public bool isDie;
    private GameObject addCoinPrefab;





    public override void onDamage(Man damageFrom, float damage) {
        HP -= damage;
        updateHPSlider();
        if ( HP <= 0) {
            die();
        }
    }

    public override void onCollission(Man target) {
        Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
        rb.AddForceAtPosition((transform.position - target.gameObject.transform.position).normalized * COLLISION_BOUNDS_FORCE, forceAnchor.transform.position);
    }

    /// <summary>
    /// Only hits made by colliders tagged weaponAttack or bodyWeaponAttack award coins, and the
    /// amount depends on the tag of the part that was hit.
    /// </summary>
    public override void onAttack(Man target, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos) {
        base.onAttack(target, targetCollision, ownerCollission, hitPos);

        if (ownerCollission.tag == "weaponAttack" || ownerCollission.tag == "bodyWeaponAttack") {

            int coin = AttackCoin.getCoinsByTag(targetCollision.tag);

            addCoin(hitPos, coin);
        }

    }

    /// <summary>
    /// The tip is hidden two seconds after the latest combo hit, because each new hit restarts the
    /// timer.
    /// </summary>
    public override void onCombo(Man target, FightCollider targetCollision, int combo, Vector3 hitPos) {

        comboTip.gameObject.SetActive(true);

        comboTip.text = combo + " COMBO";

        CancelInvoke("hideCombo");
        Invoke("hideCombo", 2);

        // Combo 2 pays combo_coin_init, and each further hit in the streak adds
        // combo_coin_increase.
        addCoin(hitPos, (combo - 2) * AttackCoin.combo_coin_increase + AttackCoin.combo_coin_init);
    }

    void Awake() {
        addCoinPrefab = Resources.Load<GameObject>("Prefabs/add_coin");
    }

    // Use this for initialization
    void Start() {
        manRb = GetComponent<Rigidbody2D>();
        updateHPSlider();
    }

    void FixedUpdate() {

        if (!isDie) {
            float angle = Vector2.Angle(manRb.velocity, dragDirection);
            // The factor is 1 plus sensitivity × sin(half the turning angle) × speed / 1.9,
            // multiplied by 10 at speed 2 or less. Example: reversing at speed 1.9 with
            // sensitivity 1 gives 2, then 20.
            float factor = ((sensitivity * (float)Math.Sin((angle / 2) / 180 * Math.PI) * manRb.velocity.magnitude / 1.9f) + 1);
            if (manRb.velocity.magnitude <= 2) {
                factor *= 10;
            }

            // A limb moving 45 to 135 degrees off the torso's heading is slowed by the sine of
            // that angle, then given extra speed along the heading. Example: at 90 degrees the
            // limb stops; at 60 degrees it keeps 13.4% of its speed and then gains half of that
            // along the torso's heading.
            foreach (Rigidbody2D body in bodies) {
                float bodyAngle = Vector2.Angle(manRb.velocity, body.velocity);
                if (bodyAngle >= 45 && bodyAngle <= 135) {
                    float curVelocitySin = (float)Math.Sin((bodyAngle) / 180 * Math.PI);
                    body.velocity *= (1 - curVelocitySin);
                    body.velocity += manRb.velocity.normalized * body.velocity.magnitude * (float)Math.Cos((bodyAngle) / 180 * Math.PI);
                }
            }


            manRb.AddForceAtPosition(dragDirection * factor * PLAY_FORCE, forceAnchor.transform.position);

            if (weaponProp != null) {
                weaponProp.weapon.AddForceAtPosition(dragDirection * factor * PLAY_FORCE_WEAPON, weaponProp.anchor.position);
            }

            // Clamps speed to MAX_SPEED, which is 12, while keeping the direction.
            if (manRb.velocity.magnitude > MAX_SPEED) {
                manRb.velocity = manRb.velocity * MAX_SPEED / manRb.velocity.magnitude;
            }
        }

    }

    public void dragBegin() {

    }


    /// <summary>
    /// A zero direction cancels the drag push and stops weapon switching.
    /// </summary>
    public void dragEnd() {
        dragDirection = Vector3.zero;
    }


    /// <summary>
    /// The direction is normalized, so drag length does not change the force. The weapon is
    /// re-chosen on each drag update.
    /// </summary>
    public void drag(Vector3 dir) {
        dragDirection = dir.normalized;
        switchWeapon();
    }

    public void updateHPSlider() {
        HPSlider.fillAmount = HP / HP_BASE;
    }

    private void hideCombo() {
        comboTip.gameObject.SetActive(false);
    }

    private void die() {
        isDie = true;
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Publish(this);
        gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        Destroy(gameObject, 2);
        expose();
    }

    /// <summary>
    /// Chooses the weapon whose anchor, seen from the body centre, makes the smallest angle with
    /// the drag direction. Starting at 180 means index 0 is kept when no angle is smaller.
    /// </summary>
    private void switchWeapon() {
        if (isDie || this.weapons == null || weapons.Count == 0 || dragDirection == Vector3.zero) {
            return;
        }

        if (weapons.Count == 1) {
            weaponProp = weapons[0];
        }
        else {
            int index = 0;
            float angle = 180;
            for (int i = 0; i < weapons.Count; i++) {
                Vector2 toWeapon = weapons[i].anchor.position - gameObject.transform.position;
                float thisAngle = Vector2.Angle(toWeapon, dragDirection);
                if (thisAngle < angle) {
                    angle = thisAngle;
                    index = i;
                }
            }

            weaponProp = weapons[index];
        }


    }



    /// <summary>
    /// Zero or negative amounts are ignored, so only positive coin counts reach Data.updateCoins.
    /// </summary>
    private void addCoin(Vector3 hitPos, int coins) {
        if (coins <= 0) {
            return;
        }

        Data.updateCoins(coins);

    }
}
