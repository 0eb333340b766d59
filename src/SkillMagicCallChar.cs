/*
 * A summon skill that spawns a random enemy of the current stage one unit forward of the caster,
 * on the caster's side, then plays a spawn effect and sound on it. It refuses to emit while ten or
 * more characters on that side are alive.
 */
using UnityEngine;

public class SkillMagicCallChar : SkillBase {

	public override bool IsEmittable ()
	{
		if (!base.IsEmittable())
		{
			return false;
		}
		
		FieldCharacterSystem fcs_caller = m_go_src.GetComponent<FieldCharacterSystem>();
		
		if (FieldCharacterMgr.inst.GetAliveSameSideCharCnt(fcs_caller.charSide) >= 10)
		{
			return false;
		}
		
		return true;
	}

	public override void Emit ()
	{
		int call_char_tid = DbMgr.inst.GetRandomStageEnemy(GlobalApp.inst.m_n_cur_stage_number); 
		// The load level equals the stage number, with 1 as the minimum.
		int call_char_load_lv = System.Math.Max(1, GlobalApp.inst.m_n_cur_stage_number);
		
		base.Emit();

		FieldCharacterSystem fcs_caller = m_go_src.GetComponent<FieldCharacterSystem>();
		
		// The cap is checked again after base.Emit, so the cooldown starts even when the cap
		// blocks the spawn.
		if (FieldCharacterMgr.inst.GetAliveSameSideCharCnt(fcs_caller.charSide) >= 10)
		{
			return;
		}

		GameObject new_go = FieldCharacterMgr.inst.CreateCharacterWithSide(call_char_tid, call_char_load_lv, m_go_src.transform.localPosition + Vector3.forward, Quaternion.identity, fcs_caller.charSide, string.Empty );
		
		EffectMgr.inst.PlayEffect("eff_spawn_light", Vector3.zero, new_go.transform, true);
		SoundMgr.inst.PlaySound3DAtTransform("snd_efx_Judgment_of_origin", new_go.transform);
	}


}
