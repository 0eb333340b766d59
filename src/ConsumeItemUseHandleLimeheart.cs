/*
 * Heals every active ally by half the level-scaled HP of base stat row (0, 1), with the player as
 * the heal's source. GetArgs gives the same value to the description text and to the use.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeItemUseHandleLimeheart : ConsumeItemUseHandleBase
{
    public ConsumeItemUseHandleLimeheart() : base()
    {
    }

    public static object[] GetArgs()
    {
        List<object> l_args = new List<object>();

        int n_level = SingleTon<GlobalApp>.inst.GetOwnClassItemLevel(ITEM_ID.Consume_Limeheart);

        int n_base_hp = SingleTon<DbMgr>.inst.GetCharStatBaseDataRowByCharID(0, 1).n_hp;

        int hp_plus = SingleTon<DbMgr>.inst.GetRelStatHp(n_base_hp, n_level) / 2;

        l_args.Add(hp_plus);

        return l_args.ToArray();
    }

    public new static string GetItemDesc()
    {
        int hp_plus = (int)ConsumeItemUseHandleLimeheart.GetArgs()[0];

        string str = SingleTon<DbMgr>.inst.GetConsumeItemDesc(ITEM_ID.Consume_Limeheart);

        str = string.Format(str, hp_plus);

        return str;
    }

    public override void OnUseConsumeItem()
    {
        // The amount passes through GetTweakInt before it becomes the heal affect's single
        // argument.
        int hp_plus = SingleTon<DbMgr>.inst.GetTweakInt((int)ConsumeItemUseHandleLimeheart.GetArgs()[0]);

        List<object> l_hp_plus = new List<object>();
        l_hp_plus.Add(hp_plus);

        // With an empty ally list, the item heals nobody.
        foreach (GameObject go in SingleTon<FieldCharacterMgr>.inst.m_l_active_aliies)
        {
            SingleTon<AffectMgr>.inst.CreateAffect("affect_heal", SingleTon<FieldCharacterMgr>.inst.m_player, go, l_hp_plus.ToArray());
        }
    }
}
