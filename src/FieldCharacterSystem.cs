using System.Collections.Generic;
using UnityEngine;
using NodeCanvas.StateMachines;

/// <summary>
/// A character in battle: its side, role and stats (scaled by level), its skill emitters and its FSM.
/// Hp reaching 0 is reported to FieldCharacterMgr.
/// </summary>
public class FieldCharacterSystem : MonoBehaviour
{
    #region Data Member
    public int m_n_char_id;
    public int m_n_level;
    public CHAR_SIDE charSide;
    public CHAR_ROLE charRole;

    public int m_n_hp_max;
    private int m_n_hp;
    public int m_n_ap;
    public int dp;

    public float m_f_skill_cooltime;
    public float m_f_skill_range_x;
    public float m_f_skill_range_z;
    public float m_f_skill_ready_time;
    public float m_f_skill_cc_time;

    public GameObject skillReadyEffect;
    public List<GameObject> m_l_skills = new List<GameObject>();
    public FSM m_fsm;
    #endregion


    #region Data Member Property
    public int hp
    {
        get { return m_n_hp; }
        set
        {
            bool b_was_alive = m_n_hp > 0;
            m_n_hp = Mathf.Clamp(value, 0, m_n_hp_max);
            if (b_was_alive && m_n_hp == 0)
            {
                SingleTon<FieldCharacterMgr>.inst.OnCharacterDead(gameObject);
            }
        }
    }
    #endregion


    #region Function
    /// <summary>
    /// Stats from the stat base row, hp and ap scaled by level; the "*100" columns divided by 100.
    /// </summary>
    public void Open(int n_char_id, int n_level, CHAR_ROLE role, CHAR_SIDE side, CharStatBaseDataRow csbdr)
    {
        m_n_char_id = n_char_id;
        m_n_level = n_level;
        charRole = role;
        charSide = side;

        m_n_hp_max = SingleTon<DbMgr>.inst.GetRelStatHp(csbdr.n_hp, n_level);
        m_n_hp = m_n_hp_max;
        m_n_ap = SingleTon<DbMgr>.inst.GetRelStatAp(csbdr.n_ap, n_level);
        dp = csbdr.n_dp;

        m_f_skill_cooltime = csbdr.n_skill_cooltime / 100f;
        m_f_skill_range_x = csbdr.n_skill_range_x / 100f;
        m_f_skill_range_z = csbdr.n_skill_range_z / 100f;
        m_f_skill_ready_time = csbdr.n_skill_ready_time / 100f;
        m_f_skill_cc_time = csbdr.n_skill_cc_time / 100f;

        skillReadyEffect = null;
        m_l_skills.Clear();
    }

    /// <summary>
    /// ap x ratio / 100.
    /// </summary>
    public int GetApSum(int n_ratio)
    {
        return m_n_ap * n_ratio / 100;
    }
    #endregion
}
