/*
 * Strikes every active enemy inside the main camera view with damage and a hit-back crowd control.
 * The damage is derived from the owned item level, and GetArgs supplies it to both the description
 * text and the use.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeItemUseHandleLightning : ConsumeItemUseHandleBase
{
    /// <summary>
    /// Seconds of hit-back crowd control, passed both as the affect's argument and as its duration.
    /// </summary>
    private const float LIGHTNING_HIT_BACK_CC_TIME = 2.0f;

    public ConsumeItemUseHandleLightning() : base()
    {
    }

    public static object[] GetArgs()
    {
        List<object> l_args = new List<object>();

        int n_level = SingleTon<GlobalApp>.inst.GetOwnClassItemLevel(ITEM_ID.Consume_Lightning);

        int n_base_ap = SingleTon<DbMgr>.inst.GetCharStatBaseDataRowByCharID(0, 1).n_ap;

        // Twice the level-scaled AP of base stat row (0, 1): a scaled AP of 40 gives 80.
        int ap_plus = 2 * SingleTon<DbMgr>.inst.GetRelStatAp(n_base_ap, n_level);

        l_args.Add(ap_plus);

        return l_args.ToArray();
    }

    public new static string GetItemDesc()
    {
        int ap_plus = (int)ConsumeItemUseHandleLightning.GetArgs()[0];

        string str = SingleTon<DbMgr>.inst.GetConsumeItemDesc(ITEM_ID.Consume_Lightning);

        str = string.Format(str, ap_plus);

        return str;
    }


    public override void OnUseConsumeItem()
    {
        int ap_value = SingleTon<DbMgr>.inst.GetTweakInt((int)ConsumeItemUseHandleLightning.GetArgs()[0]);

        GameObject player = SingleTon<FieldCharacterMgr>.inst.m_player;

        float f_cc_time = LIGHTNING_HIT_BACK_CC_TIME;

        List<object> l_args = new List<object>();
        l_args.Add(ap_value);
        List<object> l_cc_args = new List<object>();
        l_cc_args.Add(f_cc_time);

        foreach (GameObject go in SingleTon<FieldCharacterMgr>.inst.m_l_active_enemies)
        {
            // Enemies outside the main camera frustum are skipped and take no damage.
            if (SingleTon<CameraMgr>.inst.IsInsideMainCameraFrustum(go.transform.position))
            {
                // The bolt is parented to the field map, 1.5 units above the enemy's local
                // position, so it does not follow the enemy.
                SingleTon<EffectMgr>.inst.PlayEffect("eff_lightningBolt", go.transform.localPosition + (Vector3.up * 1.5f), SingleTon<MapMgr>.inst.m_field_map.transform);

                SingleTon<SoundMgr>.inst.PlaySound3DAtVector("snd_efx_explosion_medium_debris_stereo", go.transform.position);

                // The lists are built once before the loop; ToArray gives each affect its own
                // array.
                SingleTon<AffectMgr>.inst.CreateAffect("affect_damage", player, go, l_args.ToArray());

                SingleTon<AffectMgr>.inst.CreateAffect("affect_hitback_cc", player, go, l_cc_args.ToArray(), f_cc_time);

            }
        }
    }
}
