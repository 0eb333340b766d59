/*
 * A ranged skill that fires a projectile along the source's facing. Through the OnHit callback it
 * applies ratio-applied AP damage and a knockback crowd control to each living character the
 * projectile hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillRangedAttack : SkillBase {

	public string projectile_prf_name 	= "projectile_energy_ball";

	public override void Emit ()
	{
		base.Emit();

		ProjectileMgr.inst.LaunchProjectile(projectile_prf_name, m_go_src.transform.forward, m_go_src, gameObject, OnHit, 5f);
	}

	public void OnHit(GameObject go_dst)
	{
		if (!go_dst.IsCharacterAlive())
		{
			return;
		}

		// These values are read when the projectile hits, so they use the source's stats at that
		// time, not at launch.
		int n_ratio_applied_ap = GetRatioAppliedApSum();
		float cc_time = GetRatioAppliedScaledCcTime();

		List<object> l_ap_param = new List<object>();
		l_ap_param.Add(n_ratio_applied_ap);

		List<object> l_cc_param = new List<object>();
		l_cc_param.Add(cc_time);

		AffectMgr.inst.CreateAffect("affect_damage", m_go_src, go_dst, l_ap_param.ToArray(), 0f);
		AffectMgr.inst.CreateAffect("affect_hitback_cc", m_go_src, go_dst, l_cc_param.ToArray(), cc_time);
	}

}
