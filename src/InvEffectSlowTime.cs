using System.Collections;
using UnityEngine;

/// <summary>
/// Slows the game clock to the effect's amount (0.5 is half speed) for its duration. The
/// duration is counted in real seconds, so the slow-down does not stretch itself.
/// </summary>
public class InvEffectSlowTime : InvEffectTimed
{
    public InvEffectSlowTime(InvEffect effect, HealthBase target) : base(effect, target)
    {
        Time.timeScale = Mathf.Clamp(effect.amount, 0.1f, 1f);
        Begin();
    }

    protected override IEnumerator Run()
    {
        float left = effect.duration;
        while (left > 0f)
        {
            yield return null;
            left -= Time.unscaledDeltaTime;
        }
        Complete();
    }

    public override void Deactivate()
    {
        if (!active)
            return;
        base.Deactivate();
        Time.timeScale = 1f;
    }
}
