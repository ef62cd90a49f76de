using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// An effect that runs on an actor for a while. It runs as a coroutine of the actor, raises
/// OnComplete when its time is up, and stops when deactivated.
/// </summary>
public abstract class InvEffectTimed
{
    public InvEffect effect;
    public event Action<InvEffectTimed> OnComplete;

    protected HealthBase target;
    protected bool active;
    private Coroutine routine;

    protected InvEffectTimed(InvEffect effect, HealthBase target)
    {
        this.effect = effect;
        this.target = target;
    }

    /// <summary>Starts the effect; called by each subclass once its own fields are set.</summary>
    protected void Begin()
    {
        active = true;
        routine = target.StartCoroutine(Run());
    }

    protected abstract IEnumerator Run();

    protected void Complete()
    {
        if (OnComplete != null)
            OnComplete(this);
    }

    public virtual void Deactivate()
    {
        if (!active)
            return;
        active = false;
        if (routine != null && target != null)
            target.StopCoroutine(routine);
    }
}
