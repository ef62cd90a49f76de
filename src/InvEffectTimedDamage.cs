using System.Collections;
using UnityEngine;

/// <summary>
/// Damage (negative) or healing (positive) spread over the effect's duration: every tick the
/// target takes its share until the timer, the time left, runs out.
/// </summary>
public class InvEffectTimedDamage : InvEffectTimed
{
    /// <summary>The whole amount over the duration.</summary>
    public float damage;
    public float timer;
    public float duration;

    private HealthBase user;
    private InvBaseItem hitBy;

    public InvEffectTimedDamage(InvEffect effect, float damage, HealthBase target, HealthBase user, InvBaseItem hitBy) : base(effect, target)
    {
        this.damage = damage;
        this.user = user;
        this.hitBy = hitBy;
        duration = effect.duration;
        timer = duration;
        Begin();
    }

    protected override IEnumerator Run()
    {
        while (timer > 0f)
        {
            yield return new WaitForSeconds(InvEffect.tick);
            if (target == null || target.IsDead())
                break;

            float step = Mathf.Min(InvEffect.tick, timer);
            timer -= step;
            float amount = damage * step / duration;
            // A percent effect is a share of the target's maximum health, as a single hit is.
            if (effect.modifier == InvEffect.Modifier.Percent)
                amount *= target.GetMaxHealth();
            target.Attacked(amount, user, hitBy, effect.id);
        }
        timer = 0f;
        Complete();
    }
}
