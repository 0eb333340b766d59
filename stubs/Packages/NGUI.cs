// Stand-in for NGUI (the UI package): the widgets, button, toggle, grid, follow target, typewriter,
// event delegates and the alpha tween that the game calls. Written for this project from its
// callers; widgets draw nothing. Toggles of one group (group != 0) keep one on: switching one on
// switches the others off, and a click on the lit one does nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public float alpha = 1f;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
}

public class UIGrid : MonoBehaviour
{
    public void AddChild(Transform trans)
    {
        trans.parent = transform;
    }
}

/// <summary>An OnClick message executes onClick.</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int group;
    bool m_b_value;

    /// <summary>A change executes onChange with current set to this toggle.</summary>
    public bool value
    {
        get { return m_b_value; }
        set
        {
            if (m_b_value == value) return;
            m_b_value = value;
            if (value && group != 0)
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                    if (other != this && other.group == group) other.value = false;
            UIToggle prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    void OnClick()
    {
        if (enabled && !(group != 0 && value)) value = !value;
    }
}

/// <summary>Keeps the HUD at the target.</summary>
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera uiCamera;

    void LateUpdate()
    {
        if (target) transform.position = target.position;
    }
}

/// <summary>Types its label's text out, charsPerSecond at a time.</summary>
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    float m_f_start_time;

    public bool isActive
    {
        get { return (Time.time - m_f_start_time) * charsPerSecond < GetComponent<UILabel>().text.Length; }
    }

    public void ResetToBeginning()
    {
        m_f_start_time = Time.time;
    }
}

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback m_callback;
    public bool oneShot;

    public EventDelegate(Callback call)
    {
        m_callback = call;
    }

    public void Execute()
    {
        if (m_callback != null) m_callback();
    }

    /// <summary>Runs each delegate of the list; a one-shot one is removed before it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            if (del.oneShot) list.Remove(del);
            del.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    /// <summary>A callback already in the list is not added twice.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate del = list.Find(d => d.m_callback == callback);
        if (del != null) return del;
        del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        Add(list, ev.m_callback, oneShot);
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseInOut }

    public Method method = Method.Linear;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    protected float m_f_start_time;

    void Update()
    {
        float f = duration <= 0f ? 1f : Mathf.Clamp01((Time.time - m_f_start_time) / duration);
        OnUpdate(method == Method.EaseInOut ? f * f * (3f - 2f * f) : f);
        if (f < 1f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    protected abstract void OnUpdate(float factor);
}

/// <summary>Changes the widget's alpha from 'from' to 'to' over the duration, then executes
/// onFinished.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha ta = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
        ta.from = go.GetComponent<UIWidget>().alpha;
        ta.to = alpha;
        ta.duration = duration;
        ta.m_f_start_time = Time.time;
        ta.enabled = true;
        return ta;
    }

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIWidget>().alpha = from + (to - from) * factor;
    }
}
