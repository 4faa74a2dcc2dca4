/*
 * Computer-controlled fighter that chooses at random between weapon or body attacks and weapon or
 * body defence, and falls back to circling when it moves too slowly. checkAction makes each
 * decision. It runs at Start, after each of this fighter's hits, after each non-lethal hit taken,
 * and from timers. FixedUpdate turns the current action into forces every physics step, aiming at
 * players[targetIndex]. A DIE_MAN subscription removes dead non-AI fighters from the target list,
 * and death sets the action to IDLE so no more forces are applied.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

public class ManAI : Man {

    private enum Action { IDLE, ATTACK_WEAPON, ATTACK_BODY, DEFEND_WEAPON, DEFEND_BODY, CIRCLE }

    public List<GameObject> players;
    public List<GameObject> attackBodys;

    public GameObject forceAnchor;

	public List<WeaponProp> weapons;

    public Image HPSlider;

    /// <summary>
    /// The percent chances are compared with an integer roll from 0 to 100 inclusive. The default
    /// of 95 therefore means 96 of 101 equally likely outcomes.
    /// </summary>
    [HideInInspector]
    public float attackChance = 95;
	[HideInInspector]
	public float weaponAttackChance = 10;
	[HideInInspector]
	public float weaponDefendChance = 10;
    /// <summary>
    /// Reset to 1 on every physics step; only DEFEND_WEAPON overwrites it before use.
    /// </summary>
    private float angleFactor = 1f;

    private Rigidbody2D manRb;

    private GameObject targetPlayer;

    private Action action;

    private int targetIndex;

    /// <summary>
    /// Counts consecutive defend decisions; checkAction forces an attack once two have happened in
    /// a row.
    /// </summary>
    private int defendCount;

	private WeaponProp weaponProp;


    /// <summary>
    /// A hit that does not kill the fighter triggers a fresh decision straight away.
    /// </summary>
    public override void onDamage(Man damageFrom, float damage) {
        HP -= damage;
        updateHPSlider();
        if (HP <= 0) {
            die();
        }
        else {
            checkAction();
        }
    }

    public override void onAttack(Man target, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos) {
        base.onAttack(target, targetCollision, ownerCollission, hitPos);
        checkAction();
    }

    /// <summary>
    /// Pushes the body straight away from the other fighter with a fixed force, applied at the
    /// force anchor so the push can also turn the body.
    /// </summary>
    public override void onCollission(Man target) {

        Rigidbody2D rb = gameObject.GetComponent<Rigidbody2D>();
        rb.AddForceAtPosition((transform.position - target.gameObject.transform.position).normalized * COLLISION_BOUNDS_FORCE, forceAnchor.transform.position);

    }
    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy, so a destroyed AI stops receiving death
    /// events.
    /// </summary>
    void Awake() {
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
    }

    private void OnDestroy() {
        CancelInvoke();
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
    }

    // Use this for initialization
    void Start() {
        manRb = GetComponent<Rigidbody2D>();
        updateHPSlider();
        checkAction();
    }

    // Update is called once per frame
    void Update() {
    }


    /// <summary>
    /// Force multiplier of 1 plus sensitivity × sin(half the angle between velocity and dir) ×
    /// speed / 3. Example: moving at speed 6 directly away from dir with sensitivity 1 gives 1 +
    /// 1×1×2 = 3. Moving along dir gives 1.
    /// </summary>
    private float getAngleFactor(Vector2 dir) {

        float angle = Vector2.Angle(manRb.velocity, dir);
        return sensitivity * (float)Math.Sin((angle / 2) / 180 * Math.PI) * manRb.velocity.magnitude / 3 + 1;
    }

    void FixedUpdate() {

        if (action == Action.IDLE) {
            return;
        }

        // While the speed stays below 2, a 0.5-second timer is scheduled on each physics step. Any
        // step at speed 2 or more cancels all pending timers, so circling starts only after
        // sustained slowness.
        if (manRb.velocity.magnitude < 2) {
            Invoke("setActionCircle", 0.5f);
        }
        else {
            CancelInvoke("setActionCircle");
        }
        
        angleFactor = 1;
        if (action == Action.CIRCLE) {
            // sinV points from the world origin to this fighter, and cosV is perpendicular to it
            // in the plane. The fighter is pushed along the tangent and pulled back toward the
            // origin, so it moves around the origin.
            Vector3 sinV = transform.position.normalized;
            Vector3 cosV = Vector3.Cross(Vector3.forward, sinV).normalized;

			if (weaponProp != null) {
				weaponProp.weapon.AddForceAtPosition(cosV * PLAY_FORCE_WEAPON * angleFactor, weaponProp.anchor.position);
			}
            manRb.AddForceAtPosition(cosV * PLAY_FORCE / 3, forceAnchor.transform.position);
            manRb.AddForceAtPosition(-sinV * 19f * angleFactor, forceAnchor.transform.position);
            
        }
        else {
            // These early returns, and the weapon checks below, also skip the speed cap at the
            // end.
            if (players.Count == 0) {
                return;
            }

            targetPlayer = players[targetIndex];
            if (targetPlayer.GetComponent<ManPlayer>() != null && targetPlayer.GetComponent<ManPlayer>().isDie) {
                return;
            }

            Vector3 targetPos = targetPlayer.transform.position;
            Vector3 attackDir = (targetPos - transform.position).normalized;
            switch (action) {
			case Action.ATTACK_WEAPON:
				if (weaponProp == null) {
					return;
				}

				weaponProp.weapon.AddForceAtPosition(attackDir * 19f * getAngleFactor(attackDir), weaponProp.anchor.position);
                break;
            case Action.ATTACK_BODY:
                // A different body part may be chosen on each physics step, so the pushes spread
                // across all the attack bodies.
                int i = UnityEngine.Random.Range(0, attackBodys.Count);
                attackBodys[i].GetComponent<Rigidbody2D>().AddForce(attackDir * 19f * getAngleFactor(attackDir));
                break;

            case Action.DEFEND_WEAPON:
				if (weaponProp == null) {
					return;
				}

                angleFactor = getAngleFactor(-attackDir);
                manRb.AddForceAtPosition(-attackDir * PLAY_FORCE * angleFactor, forceAnchor.transform.position);
				weaponProp.weapon.AddForceAtPosition(-attackDir * PLAY_FORCE_WEAPON * angleFactor, weaponProp.anchor.position);
                break;

            case Action.DEFEND_BODY:
                manRb.AddForceAtPosition(-attackDir * 19f * getAngleFactor(-attackDir), forceAnchor.transform.position);
                break;
            }
        }

        // Clamps speed to 1.5 × MAX_SPEED = 18 while keeping the direction.
        if (manRb.velocity.magnitude > MAX_SPEED * 1.5f) {
            manRb.velocity = manRb.velocity * MAX_SPEED * 1.5f / manRb.velocity.magnitude;
        }

    }

    /// <summary>
    /// Circles for one second and then decides again. It also clears the extra circle timers that
    /// stacked up while the fighter was slow.
    /// </summary>
    private void setActionCircle() {
        action = Action.CIRCLE;
        CancelInvoke("checkAction");
        Invoke("checkAction", 1f);

        CancelInvoke("setActionCircle");

    }

    private void updateHPSlider() {
        if (HPSlider) {
            HPSlider.fillAmount = HP / HP_BASE;
        }
    }

    /// <summary>
    /// IDLE makes FixedUpdate return at once. The object is destroyed two seconds after its parts
    /// are scattered.
    /// </summary>
    private void die() {
        CancelInvoke("checkAction");
        action = Action.IDLE;
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Publish(this);

        gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        Destroy(gameObject, 2);
        expose();
    }


    /// <summary>
    /// Ignores AI deaths, so AIs never target each other. A dead player is removed and a new index
    /// is rolled.
    /// </summary>
    private void onManEntityDie(Man man) {
        if (!man.gameObject.CompareTag("AI")) {
            players.Remove(man.gameObject);
            if (players.Count > 0) {
                targetIndex = UnityEngine.Random.Range(0, players.Count);
            }
        }
    }

    /// <summary>
    /// Picks a random weapon, then either attacks or defends. Defence re-checks after 3 seconds. An
    /// attack has no timer and lasts until a hit, damage taken, or circling triggers the next call.
    /// </summary>
    private void checkAction() {

		if (this.weapons != null && weapons.Count > 0) {
			weaponProp = weapons[UnityEngine.Random.Range(0, weapons.Count)];
        }

        CancelInvoke("checkAction");
        int attackRandom = UnityEngine.Random.Range(0, 101);
        if (attackRandom <= getAttackChance()) {
            defendCount = 0;
            checkAttack();
        }
        else if (defendCount >= 2) {
            defendCount = 0;
            checkAttack();
        }
        else {
            defendCount ++;
            Invoke("checkAction", 3f);
			if (weaponProp == null) {
                action = Action.DEFEND_BODY;
            }
            else {
                int defandRandom = UnityEngine.Random.Range(0, 101);
				if (defandRandom <= getWeaponDefendChance()) {
                    action = Action.DEFEND_WEAPON;
                }
                else {
                    action = Action.DEFEND_BODY;
                }
            }
        }

        // The target is rerolled on every decision, so the AI can switch between players.
        if (players.Count > 0) {
            targetIndex = UnityEngine.Random.Range(0, players.Count);
        }
    }

    /// <summary>
    /// Without a weapon, the only choice is a body attack. Otherwise the default chance of 10 gives
    /// a weapon attack on 11 of 101 rolls.
    /// </summary>
    private void checkAttack() {
		if (weaponProp == null) {
            action = Action.ATTACK_BODY;
            return;
        }

        int attackIndexRandom = UnityEngine.Random.Range(0, 101);
		if (attackIndexRandom <= getWeaponAttackChance()) {
            action = Action.ATTACK_WEAPON;
        }
        else {
            action = Action.ATTACK_BODY;
        }
    }

    private float getAttackChance() {

        return attackChance;
    }
    private float getWeaponAttackChance() {
        return weaponAttackChance;
    }
    private float getWeaponDefendChance() {
        return weaponDefendChance;
    }
}
