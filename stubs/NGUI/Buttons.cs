// Stand-in for the NGUI 2.x event components: UIButtonMessage, UIButtonTween and the tweens they play.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect
    }

    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1
    }

    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay,
        IgnoreDisabledState
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1
    }
}

/// <summary>Sends functionName to target (itself when unset) on a click.</summary>
public partial class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick
    }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    /// <summary>
    /// In this stub only a click, a press or a release reaches Send. NGUI's UIButtonMessage also
    /// sends on hover (OnMouseOver, OnMouseOut) and on a double click, so those triggers never fire
    /// here.
    /// </summary>
    public void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject t = target != null ? target : gameObject;
        if (includeChildren)
        {
            foreach (Transform child in t.GetComponentsInChildren<Transform>())
                child.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Plays the tweens on tweenTarget on a click, forward, in reverse or toggled.</summary>
public partial class UIButtonTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public Trigger trigger = Trigger.OnClick;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public bool includeChildren;

    /// <summary>
    /// In this stub only a click plays the tweens, whatever trigger is set. NGUI's UIButtonTween
    /// also plays on hover, press, double click, select and activate, as its trigger names.
    /// </summary>
    public void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Play(true);
    }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!go.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
            go.SetActive(true);
        }
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup) continue;
            bool dir = forward;
            if (playDirection == Direction.Reverse) dir = !forward;
            else if (playDirection == Direction.Toggle) dir = tw.amountPerDelta < 0f;
            if (resetOnPlay) tw.Reset();
            if (disableWhenFinished != DisableCondition.DoNotDisable)
            {
                bool disableOnForward = disableWhenFinished == DisableCondition.DisableAfterForward;
                if (dir == disableOnForward) tw.onFinished = delegate(UITweener t) { t.gameObject.SetActive(false); };
                else tw.onFinished = null;
            }
            tw.Play(dir);
        }
    }
}

/// <summary>Moves its factor from 0 to 1 (or back) over duration once delay has passed, then reports onFinished;
/// a looping tween starts again from its start instead and stays on.</summary>
public abstract partial class UITweener : MonoBehaviour
{
    public delegate void OnFinished(UITweener tween);

    /// <summary>
    /// NGUI's UITweener also has a PingPong style. This stub has only Once and Loop.
    /// </summary>
    public enum Style { Once, Loop }

    public Style style = Style.Once;

    public float duration = 1f;
    public float delay;
    public int tweenGroup;
    public OnFinished onFinished;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float factor;
    float direction = 1f;
    float startTime = -1f;

    public float amountPerDelta
    {
        get { return direction; }
    }

    public float tweenFactor
    {
        get { return factor; }
    }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        startTime = Time.time + delay;
        enabled = true;
    }

    public void Reset()
    {
        factor = direction > 0f ? 0f : 1f;
        Sample(factor, false);
    }

    /// <summary>Puts the tween back where it starts and starts its time again, so it plays over from the start.</summary>
    public void toStartState()
    {
        Reset();
        startTime = Time.time + delay;
        enabled = true;
    }

    void Start()
    {
        if (startTime < 0f) startTime = Time.time + delay;
    }

    void Update()
    {
        if (Time.time < startTime) return;
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor += step * direction;
        if (style == Style.Loop) factor -= Mathf.Floor(factor);
        factor = Mathf.Clamp01(factor);
        bool finished = style == Style.Once && ((direction > 0f && factor >= 1f) || (direction < 0f && factor <= 0f));
        Sample(factor, finished);
        if (!finished) return;
        enabled = false;
        if (onFinished != null) onFinished(this);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
    }

    public void Sample(float f, bool isFinished)
    {
        OnUpdate(f, isFinished);
    }

    protected abstract void OnUpdate(float f, bool isFinished);
}

public partial class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f, bool isFinished)
    {
        transform.localPosition = from * (1f - f) + to * f;
    }
}
