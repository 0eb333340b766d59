using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Affects are looked up by name, as StoryEngine looks up its direct types. args[0] is the amount
/// (damage, heal) or the cc time.
/// </summary>
public class AffectMgr : SingleTon<AffectMgr>
{
    #region Data Member
    private Dictionary<string, Action<GameObject, GameObject, object[], float>> m_d_affects;
    #endregion


    #region Function
    void Awake()
    {
        m_d_affects = new Dictionary<string, Action<GameObject, GameObject, object[], float>>();
        m_d_affects["affect_damage"]                = _AffectDamage;
        m_d_affects["affect_damage_by_user_touch"]  = _AffectDamage;
        m_d_affects["affect_heal"]                  = _AffectHeal;
        m_d_affects["affect_hitback_cc"]            = _AffectHitbackCc;
    }

    public void CreateAffect(string affect_name, GameObject go_src, GameObject go_dst, object[] args, float f_duration = 0f)
    {
        m_d_affects[affect_name](go_src, go_dst, args, f_duration);
    }

    /// <summary>
    /// Ends the pending hit-backs.
    /// </summary>
    public void Close()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// The target loses ap less its dp, at least 1.
    /// </summary>
    void _AffectDamage(GameObject go_src, GameObject go_dst, object[] args, float f_duration)
    {
        if (!go_dst.IsCharacterAlive()) return;

        FieldCharacterSystem fcs = go_dst.GetComponent<FieldCharacterSystem>();
        fcs.hp -= Math.Max(1, (int)args[0] - fcs.dp);
    }

    /// <summary>
    /// Up to the target's max hp.
    /// </summary>
    void _AffectHeal(GameObject go_src, GameObject go_dst, object[] args, float f_duration)
    {
        if (!go_dst.IsCharacterAlive()) return;

        go_dst.GetComponent<FieldCharacterSystem>().hp += (int)args[0];
    }

    /// <summary>
    /// Pushes the target a unit away from the source and stops its FSM for f_duration.
    /// </summary>
    void _AffectHitbackCc(GameObject go_src, GameObject go_dst, object[] args, float f_duration)
    {
        if (!go_dst.IsCharacterAlive()) return;

        if (go_src != null)
        {
            Vector3 v_dir = go_dst.transform.position - go_src.transform.position;
            v_dir.y = 0f;
            go_dst.transform.position += v_dir.normalized;
        }

        FieldCharacterSystem fcs = go_dst.GetComponent<FieldCharacterSystem>();
        fcs.m_fsm.StopBehaviour();
        StartCoroutine(CoRestartFsm(go_dst, fcs, f_duration));
    }

    IEnumerator CoRestartFsm(GameObject go_dst, FieldCharacterSystem fcs, float f_duration)
    {
        yield return new WaitForSeconds(f_duration);

        if (go_dst.IsCharacterAlive())
        {
            fcs.m_fsm.StartBehaviour();
        }
    }
    #endregion
}
