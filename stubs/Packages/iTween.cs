// Stand-in for iTween (the tween package): MoveTo, MoveFrom and ScaleFrom with the keys the game
// passes (time, delay, position, scale, islocal, easeType, ignoretimescale, oncomplete,
// oncompletetarget). A tween is a component on its object; it moves or scales over time after the
// delay, then sends oncomplete to oncompletetarget. Written for this project from its callers.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, spring, easeInQuad, easeOutQuad, easeInBack }

    bool m_b_scale;
    bool m_b_local;
    Vector3 m_v_from;
    Vector3 m_v_to;
    float m_f_start_time;
    float m_f_time;
    EaseType m_ease_type;
    string m_str_oncomplete;
    GameObject m_go_oncomplete_target;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, false, false);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, false, true);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Launch(target, args, true, true);
    }

    /// <summary>
    /// The ignoretimescale key is never read here, whereas iTween then times the tween on unscaled
    /// time.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, bool b_scale, bool b_from)
    {
        iTween tw = target.AddComponent<iTween>();
        tw.m_b_scale = b_scale;
        tw.m_b_local = args["islocal"] is bool && (bool)args["islocal"];
        tw.m_f_time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tw.m_f_start_time = Time.time + (args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f);
        object ease = args["easeType"];
        // With no easeType this falls back to linear, whereas iTween's default is easeOutExpo.
        tw.m_ease_type = ease is EaseType ? (EaseType)ease : ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease) : EaseType.linear;
        tw.m_str_oncomplete = args["oncomplete"] as string;
        tw.m_go_oncomplete_target = args["oncompletetarget"] as GameObject ?? target;
        Vector3 v_now = tw.Current();
        Vector3 v_arg = (Vector3)args[b_scale ? "scale" : "position"];
        tw.m_v_from = b_from ? v_arg : v_now;
        tw.m_v_to = b_from ? v_now : v_arg;
        if (b_from) tw.Apply(v_arg);
    }

    Vector3 Current()
    {
        return m_b_scale ? transform.localScale : m_b_local ? transform.localPosition : transform.position;
    }

    void Apply(Vector3 v)
    {
        if (m_b_scale) transform.localScale = v;
        else if (m_b_local) transform.localPosition = v;
        else transform.position = v;
    }

    float Ease(float f)
    {
        switch (m_ease_type)
        {
            case EaseType.easeInQuad: return f * f;
            case EaseType.easeOutQuad: return f * (2f - f);
            case EaseType.easeInBack: return f * f * (2.70158f * f - 1.70158f);
            // This spring curve is the stub's own cosine shape, not iTween's sine-based spring
            // formula.
            case EaseType.spring: return 1f - (float)Math.Cos(f * Math.PI * 2.5) * (1f - f) * (1f - f);
            default: return f;
        }
    }

    void Update()
    {
        if (Time.time < m_f_start_time) return;
        float f = m_f_time <= 0f ? 1f : Mathf.Clamp01((Time.time - m_f_start_time) / m_f_time);
        Apply(m_v_from + (m_v_to - m_v_from) * Ease(f));
        if (f < 1f) return;
        Destroy(this);
        if (m_str_oncomplete != null) m_go_oncomplete_target.SendMessage(m_str_oncomplete);
    }
}
