/*
 * Heals the player by an amount derived from the owned item level. GetArgs computes it for both
 * the description text and the use.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeItemUseHandleHeart : ConsumeItemUseHandleBase
{
    public ConsumeItemUseHandleHeart() : base()
    {
    }

    public static object[] GetArgs()
    {
        List<object> l_args = new List<object>();

        int n_level = SingleTon<GlobalApp>.inst.GetOwnClassItemLevel(ITEM_ID.Consume_Heart);

        int n_base_hp = SingleTon<DbMgr>.inst.GetCharStatBaseDataRowByCharID(0, 1).n_hp;

        // Half of the level-scaled HP of base stat row (0, 1), truncated by integer division: a
        // scaled HP of 101 gives 50.
        int hp_plus = SingleTon<DbMgr>.inst.GetRelStatHp(n_base_hp, n_level) / 2;

        l_args.Add(hp_plus);

        return l_args.ToArray();
    }

    public new static string GetItemDesc()
    {
        int hp_plus = (int)ConsumeItemUseHandleHeart.GetArgs()[0];

        string str = SingleTon<DbMgr>.inst.GetConsumeItemDesc(ITEM_ID.Consume_Heart);

        str = string.Format(str, hp_plus);

        return str;
    }

    public override void OnUseConsumeItem()
    {
        int hp_plus = SingleTon<DbMgr>.inst.GetTweakInt((int)ConsumeItemUseHandleHeart.GetArgs()[0]);

        List<object> l_hp_plus = new List<object>();
        l_hp_plus.Add(hp_plus);

        // The player is both source and target of the heal affect, which receives the tweaked
        // amount as its only argument.
        SingleTon<AffectMgr>.inst.CreateAffect("affect_heal", SingleTon<FieldCharacterMgr>.inst.m_player, SingleTon<FieldCharacterMgr>.inst.m_player, l_hp_plus.ToArray());
    }
}
