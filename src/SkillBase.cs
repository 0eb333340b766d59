/*
 * A skill emitter that sits on a trigger collider. Open binds it to a source character and sizes
 * the box or sphere collider from the source's ranges, scaled by the skill row's percent ratios.
 * Trigger enter and exit events keep m_l_targets filled with characters on the side chosen by
 * m_target_side. IsEmittable allows Emit only when the cooldown flag is set and at least one
 * target is alive. Emit clears the flag, schedules InitCoolTime to set it again after the scaled
 * cool time, and plays the source sound and effect, while subclasses add the skill's own action.
 * Close unbinds the source and resets state so a pooled emitter can be reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBase : MonoBehaviour {

	/// <summary>
	/// Chooses which characters the trigger collects by comparing their charSide with the source's;
	/// SAME_WITHOUT_ME also excludes the source object itself.
	/// </summary>
	public enum TARGET_SIDE
	{
		SAME_WITHOUT_ME			= 0,
		SAME					= 1,
		OTHER					= 2,
	}

	/// <summary>
	/// Skill row id that every ratio getter passes to DbMgr.
	/// </summary>
	public int m_n_id;

	public GameObject m_go_src;
	public TARGET_SIDE m_target_side = TARGET_SIDE.OTHER;

	/// <summary>
	/// Holds characters inside the trigger on the targeted side, each at most once;
	/// GetAliveTargetCnt prunes dead ones.
	/// </summary>
	public List<GameObject> m_l_targets = new List<GameObject>();

	/// <summary>
	/// Stays false from Emit until the InitCoolTime invoke fires or Close runs.
	/// </summary>
	public bool m_b_iscooled	 			= true;

	public string m_ready_eff_prf_name 		= string.Empty;
	public string m_src_eff_prf_name 		= string.Empty;
	public string m_src_snd_prf_name 		= string.Empty;

	public void Open (int n_id, GameObject go_src)
	{
		m_n_id = n_id;

		m_go_src = go_src;

		// Both range getters read m_go_src, so it has to be assigned above first.
		float range_x = GetRatioAppliedScaledRangeX();
		float range_z = GetRatioAppliedScaledRangeZ();

		BoxCollider bc = gameObject.GetComponent<BoxCollider>();
		SphereCollider sc = gameObject.GetComponent<SphereCollider>();

		if (bc != null)
		{
			// The box keeps its height and reaches forward. With the center z at half the depth,
			// the near face sits at the emitter origin: range_z 4 gives size z 4 and center z 2,
			// covering 0 to 4.
			bc.size = new Vector3(range_x, bc.size.y, range_z);
			bc.center = new Vector3(bc.center.x, bc.center.y, range_z / 2.0f);
		}
		else if (sc != null)
		{
			// A sphere uses only the z range, as its radius, centered on the emitter.
			sc.radius = range_z;
			sc.center = Vector3.zero;
		}
	}

	public void Close ()
	{
		m_go_src = null;
		m_l_targets.Clear();
		m_b_iscooled = true;
		// A pending cooldown end of the last use would cut a reused emitter's next cooldown short.
		CancelInvoke("InitCoolTime");
	}

	protected virtual void InitCoolTime ()
	{
		m_b_iscooled = true;
	}

	public virtual bool IsEmittable ()
	{
		if (!m_b_iscooled)
		{
			return false;
		}
		
		// Counting also removes dead targets from the list as a side effect.
		if (GetAliveTargetCnt() == 0)
		{
			return false;
		}
		
		return true;
	}

	// 주의 : 유저 터치로 발동될 경우 쿨타임을 채용하지 않는다!!
	public virtual bool IsEmitableByUserTouch ()
	{
		if (GetAliveTargetCnt() == 0)
		{
			return false;
		}
		
		return true;
	}

	public virtual void EmitByUserTouch ()
	{

	}

	public virtual void Emit ()
	{
		// Cleared first; the Invoke below sets it back once the ratio-scaled cool time has passed.
		m_b_iscooled = false;

		Invoke("InitCoolTime", GetRatioAppliedScaledCoolTime());

		if (!string.IsNullOrEmpty(m_src_snd_prf_name))
		{
			SoundMgr.inst.PlaySound3DAtTransform(m_src_snd_prf_name, m_go_src.transform);
		}

		if (!string.IsNullOrEmpty(m_src_eff_prf_name))
		{
			EffectMgr.inst.PlayEffect(m_src_eff_prf_name, m_go_src.transform.localPosition, MapMgr.inst.m_field_map.transform, true);
		}
	}

	public virtual void Ready ()
	{
		if (!string.IsNullOrEmpty(m_ready_eff_prf_name))
		{
			// The prefab name is refined against the source before playing, and the effect that is
			// played is stored as the source's skillReadyEffect.
			string ready_eff_prf_name = DbMgr.inst.RefinePrfName(m_ready_eff_prf_name, m_go_src);

			FieldCharacterSystem fcs = m_go_src.GetComponent<FieldCharacterSystem>();

			fcs.skillReadyEffect = EffectMgr.inst.PlayEffect(ready_eff_prf_name, Vector3.zero, m_go_src.transform, true);
		}

	}

	void OnTriggerEnter (Collider other)
	{
		GameObject go_dst = other.gameObject;

		// Non-characters are ignored, and so is every contact while no source is bound, which is
		// before Open or after Close.
		if (!go_dst.IsCharacter())
		{
			return;
		}

		if (m_go_src == null)
		{
			return;
		}

		FieldCharacterSystem fcs_dst = go_dst.GetComponent<FieldCharacterSystem>();
		FieldCharacterSystem fcs_src = m_go_src.GetComponent<FieldCharacterSystem>();

		// && binds tighter than ||, so each line is one complete side rule.
		if (m_target_side == TARGET_SIDE.SAME && fcs_dst.charSide == fcs_src.charSide ||
		    m_target_side == TARGET_SIDE.OTHER && fcs_dst.charSide != fcs_src.charSide ||
		    m_target_side == TARGET_SIDE.SAME_WITHOUT_ME && fcs_dst.charSide == fcs_src.charSide && m_go_src != go_dst)
		{
			// Find checks the list so that a character entering again is not added twice.
			GameObject single = m_l_targets.Find(go => go == go_dst);

			if (single == null)
			{
				m_l_targets.Add(go_dst);
			}
		}
	}

	void OnTriggerExit (Collider other)
	{
		GameObject go_dst = other.gameObject;

		if (!go_dst.IsCharacter())
		{
			return;
		}

		if (m_go_src == null)
		{
			return;
		}

		FieldCharacterSystem fcs_dst = go_dst.GetComponent<FieldCharacterSystem>();
		FieldCharacterSystem fcs_src = m_go_src.GetComponent<FieldCharacterSystem>();

		// Uses the same side test as OnTriggerEnter, so a target leaves the list under the rule
		// that let it in.
		if (m_target_side == TARGET_SIDE.SAME && fcs_dst.charSide == fcs_src.charSide ||
		    m_target_side == TARGET_SIDE.OTHER && fcs_dst.charSide != fcs_src.charSide || 
		    m_target_side == TARGET_SIDE.SAME_WITHOUT_ME && fcs_dst.charSide == fcs_src.charSide && m_go_src != go_dst)
		{
			GameObject single = m_l_targets.Find(go => go == go_dst);

			if (single != null)
			{
				m_l_targets.Remove(go_dst);
			}
		}
	}

	public int GetAliveTargetCnt ()
	{
		// Dead targets are gathered first and removed after the loop, because a List cannot be
		// modified while foreach is walking it.
		List<GameObject> l_dead_go = new List<GameObject>();
		int n_alived = 0;
		foreach(GameObject go in m_l_targets)
		{
			if (go.IsCharacterAlive())
			{
				n_alived++;
			}
			else
			{
				l_dead_go.Add(go);
			}
		}
		foreach(GameObject go in l_dead_go)
		{
			m_l_targets.Remove(go);
		}
		return n_alived;
	}

	protected int GetRatioAppliedApSum()
	{
		FieldCharacterSystem src_fcs = m_go_src.GetComponent<FieldCharacterSystem>();
		SkillDataRow skillDataRow = DbMgr.inst.GetSkillDataRow(m_n_id);
		// The skill row's AP ratio is handed to the source's GetApSum, which produces the value.
		int n_ratio_applied_ap = src_fcs.GetApSum(skillDataRow.n_ap_ratio);

		return n_ratio_applied_ap;
	}

	protected float GetRatioAppliedScaledCoolTime()
	{
		FieldCharacterSystem src_fcs = m_go_src.GetComponent<FieldCharacterSystem>();
		SkillDataRow skillDataRow = DbMgr.inst.GetSkillDataRow(m_n_id);

		// Ratios are whole percents. For example, cool time 2.0 with ratio 150
		// gives 3.0 seconds.
		return src_fcs.m_f_skill_cooltime * skillDataRow.n_cooltime_ratio * 0.01f;
	}

	protected float GetRatioAppliedScaledRangeX()
	{
		FieldCharacterSystem src_fcs = m_go_src.GetComponent<FieldCharacterSystem>();
		SkillDataRow skillDataRow = DbMgr.inst.GetSkillDataRow(m_n_id);

		// Uses the same percent scaling as the cool time: range 3.0 with ratio 200 gives 6.0.
		return src_fcs.m_f_skill_range_x * skillDataRow.n_range_ratio_x * 0.01f;
	}

	protected float GetRatioAppliedScaledRangeZ()
	{
		FieldCharacterSystem src_fcs = m_go_src.GetComponent<FieldCharacterSystem>();
		SkillDataRow skillDataRow = DbMgr.inst.GetSkillDataRow(m_n_id);

		return src_fcs.m_f_skill_range_z * skillDataRow.n_range_ratio_z * 0.01f;
	}

	/// <summary>
	/// Public, unlike the other getters; it applies the same percent scaling to the source's ready
	/// time.
	/// </summary>
	public float GetRatioAppliedScaledReadyTime()
	{
		FieldCharacterSystem src_fcs = m_go_src.GetComponent<FieldCharacterSystem>();
		SkillDataRow skillDataRow = DbMgr.inst.GetSkillDataRow(m_n_id);

		return src_fcs.m_f_skill_ready_time * skillDataRow.n_ready_time_ratio * 0.01f;
	}

	protected float GetRatioAppliedScaledCcTime()
	{
		FieldCharacterSystem src_fcs = m_go_src.GetComponent<FieldCharacterSystem>();
		SkillDataRow skillDataRow = DbMgr.inst.GetSkillDataRow(m_n_id);
		
		return src_fcs.m_f_skill_cc_time * skillDataRow.n_cc_time_ratio * 0.01f;
	}
}
