/*
 * A heal skill that gives affect_heal, carrying the ratio-applied AP sum, to each target whose
 * bounds overlap the emitter's bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillMagicHeal : SkillBase {

	public override void Emit ()
	{
		base.Emit();
		
		int n_ratio_applied_ap = GetRatioAppliedApSum();
		
		List<object> l_param = new List<object>();
		l_param.Add(n_ratio_applied_ap);

		foreach(GameObject go in m_l_targets)
		{
			if (!collider.bounds.Intersects(go.collider.bounds))
			{
				continue;
			}

			AffectMgr.inst.CreateAffect("affect_heal", m_go_src, go, l_param.ToArray(), 0f);
		}
	}

}
