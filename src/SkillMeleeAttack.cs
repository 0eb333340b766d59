/*
 * A melee skill that deals ratio-applied AP damage to each living target whose bounds overlap the
 * emitter's. It adds a knockback crowd control to non-boss targets, plays an optional effect on
 * each target, and shakes the camera when a player's hit lands.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillMeleeAttack : SkillBase {

	public string 	m_target_eff_prf_name 	= string.Empty;
	/// <summary>
	/// Added to the target's local position where the target effect plays.
	/// </summary>
	public Vector3	m_target_eff_offset		= Vector3.zero;
	
	public override void Emit ()
	{
		base.Emit();

		bool b_is_attack = false;

		FieldCharacterSystem src_fcs = m_go_src.GetComponent<FieldCharacterSystem>();

		int n_ratio_applied_ap = GetRatioAppliedApSum();
		float cc_time = GetRatioAppliedScaledCcTime();
		
		List<object> l_ap_param = new List<object>();
		l_ap_param.Add(n_ratio_applied_ap);

		List<object> l_cc_param = new List<object>();
		l_cc_param.Add(cc_time);

		foreach(GameObject go in m_l_targets)
		{
			// Only targets whose bounding box overlaps the emitter's bounding box at this moment
			// are hit.
			if (!collider.bounds.Intersects(go.collider.bounds))
			{
				continue;
			}

			if (!go.IsCharacterAlive())
			{
				continue;
			}

			b_is_attack = true;

			AffectMgr.inst.CreateAffect("affect_damage", m_go_src, go, l_ap_param.ToArray(), 0f);

			FieldCharacterSystem fcs = go.GetComponent<FieldCharacterSystem>();

			if (fcs.charRole != CHAR_ROLE.Boss)
			{
				// The scaled cc time goes in both as the parameter and as the affect's duration.
				AffectMgr.inst.CreateAffect("affect_hitback_cc", m_go_src, go, l_cc_param.ToArray(), cc_time);
			}

			if (!string.IsNullOrEmpty(m_target_eff_prf_name))
			{
				EffectMgr.inst.PlayEffect(m_target_eff_prf_name, go.transform.localPosition + m_target_eff_offset, MapMgr.inst.m_field_map.transform, true);
			}
		}

		// PLAYER SKILL EMIT -> HIT SOMETHING -> SHAKE CAMERA
		if (b_is_attack && src_fcs.charRole == CHAR_ROLE.Player)
		{      
			CameraMgr.inst.ShakeCamera(0.2f, 0.2f, 0.2f);
		}

	}

	// 주의 : 유저 터치로 발동될 경우 공격력의 1/10을 공격력으로 채택한다!!
	// 주의 : 유저 터치로 발동될 경우 넉백과 스턴도 없다
	public override void EmitByUserTouch ()
	{
		// Integer division, then a floor of 1: an AP sum of 25 gives 2, and any sum under 20 gives
		// 1.
		int n_ratio_applied_ap = System.Math.Max(1, GetRatioAppliedApSum() / 10);
		
		List<object> l_param = new List<object>();
		l_param.Add(n_ratio_applied_ap);
		
		foreach(GameObject go in m_l_targets)
		{
			if (!collider.bounds.Intersects(go.collider.bounds))
			{
				continue;
			}

			AffectMgr.inst.CreateAffect("affect_damage_by_user_touch", m_go_src, go, l_param.ToArray(), 0f);
		}
	}

}
