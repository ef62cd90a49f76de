using System;
using UnityEngine;

/// <summary>
/// Drives a mob or a pet. A mob that a player has made angry chases and hits that player; a pet
/// fights the nearest angry mob in sight and otherwise follows the player. Attack damage,
/// fireball damage and the experience a kill gives are raised with level by MobLvl and
/// PetExperience.
/// </summary>
public class BehaviourController : MonoBehaviour
{
    [Serializable]
    public class Fireball
    {
        public float demage = 10f;
        /// <summary>Farthest a fireball reaches; 0 when the creature has none.</summary>
        public float range;
        public float cooldown = 3f;
    }

    public float attackDamage = 5f;
    public float attackRange = 2f;
    /// <summary>Seconds between two close hits.</summary>
    public float attackInterval = 1f;
    public float sightRange = 16f;
    /// <summary>How close a pet keeps to the player when it has nothing to fight.</summary>
    public float followDistance = 3f;
    public int experienceGain = 10;
    public Fireball fireball = new Fireball();

    [NonSerialized]
    public Transform target;

    private Health health;
    private AICharacterMotor motor;
    private float lastAttack = -1000f;
    private float lastFireball = -1000f;

    void Awake()
    {
        health = GetComponent<Health>();
        motor = GetComponent<AICharacterMotor>();
    }

    /// <summary>True while the creature is after the player.</summary>
    public bool IsPlayer()
    {
        return target != null && target.GetComponent<PlayerHealth>() != null;
    }

    void Update()
    {
        Vector3 move = Vector3.zero;
        if ((health != null && health.IsDead()) || Inventory.isPaused)
        {
            target = null;
            Walk(move);
            return;
        }

        target = ChooseTarget();
        if (target != null)
        {
            Vector3 to = target.position - transform.position;
            to.y = 0f;
            float distance = to.magnitude;
            if (distance > attackRange)
            {
                move = to / distance;
                if (fireball.range > 0f && distance <= fireball.range && Time.time - lastFireball >= fireball.cooldown)
                {
                    lastFireball = Time.time;
                    Hit(target, fireball.demage, InvEffect.Identifier.FireMagic);
                }
            }
            else if (Time.time - lastAttack >= attackInterval)
            {
                lastAttack = Time.time;
                Hit(target, attackDamage, InvEffect.Identifier.NormalDamage);
            }
        }
        else if (health is PetHealth && PlayerHealth.instance != null)
        {
            Vector3 to = PlayerHealth.instance.transform.position - transform.position;
            to.y = 0f;
            if (to.magnitude > followDistance)
                move = to.normalized;
        }
        Walk(move);
    }

    private Transform ChooseTarget()
    {
        if (health is PetHealth)
        {
            GameObject mob = MasterDatabase.instance.mobManager.closest(transform.position, IsAngryMob);
            if (mob != null && InSight(mob.transform))
                return mob.transform;
            return null;
        }

        PlayerHealth player = PlayerHealth.instance;
        if (health != null && health.angry && player != null && !player.IsDead() && InSight(player.transform))
            return player.transform;
        return null;
    }

    private bool IsAngryMob(GameObject mob)
    {
        Health other = mob.GetComponent<Health>();
        // The pet stands among the mob manager's children too: it never takes itself for the mob to fight.
        return mob != gameObject && other != null && other.angry && !other.IsDead();
    }

    private bool InSight(Transform other)
    {
        return (other.position - transform.position).sqrMagnitude <= sightRange * sightRange;
    }

    private void Hit(Transform other, float damage, InvEffect.Identifier type)
    {
        HealthBase victim = other.GetComponent<HealthBase>();
        if (victim != null && !victim.IsDead())
            victim.Attacked(-damage, health, null, type);
    }

    private void Walk(Vector3 direction)
    {
        if (motor != null)
            motor.SetInputMoveDirection(0, direction);
    }
}
