/*
 * Spawns an allied priest beside the player when the item is used. GetArgs packs the owned item
 * level into an object array. GetItemDesc formats the description template with index 0, and
 * OnUseConsumeItem reads the same index to choose the priest's level and prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConsumeItemUseHandleCallpriest : ConsumeItemUseHandleBase
{
    public ConsumeItemUseHandleCallpriest() : base()
    {
    }

    public static object[] GetArgs()
    {
        List<object> l_args = new List<object>();

        int n_level = SingleTon<GlobalApp>.inst.GetOwnClassItemLevel(ITEM_ID.Consume_Callpriest);

        l_args.Add(n_level);

        return l_args.ToArray();
    }

    public new static string GetItemDesc()
    {
        int n_level = (int)ConsumeItemUseHandleCallpriest.GetArgs()[0];

        string str = SingleTon<DbMgr>.inst.GetConsumeItemDesc(ITEM_ID.Consume_Callpriest);

        str = string.Format(str, n_level);

        return str;
    }

    public override void OnUseConsumeItem()
    {
        // The item level, tweaked, is the priest's level.
        int n_priest_level = SingleTon<DbMgr>.inst.GetTweakInt((int)ConsumeItemUseHandleCallpriest.GetArgs()[0]);

        GameObject player = SingleTon<FieldCharacterMgr>.inst.m_player;

        string priest_prf_name = SingleTon<DbMgr>.inst.GetPriestPrefabName(n_priest_level);

        // The prefab name is looked up before this check; with no player, nothing is spawned.
        if (player == null)
        {
            Debug.Log("Already dead player");
            return;
        }

        // The spawn point is a nav mesh position found near the player within a radius of 1.0.
        GameObject go = SingleTon<FieldCharacterMgr>.inst.CreateCharacterWithSide(43, n_priest_level, SingleTon<DbMgr>.inst.GetNearNavMeshPos(player.transform.position, 1.0f), Quaternion.identity, CHAR_SIDE.Ally, priest_prf_name);

        // Zero is local to the priest's transform, so the light plays on the priest.
        SingleTon<EffectMgr>.inst.PlayEffect("eff_spawn_light", Vector3.zero, go.transform);

        SingleTon<SoundMgr>.inst.PlaySound3DAtTransform("snd_efx_Judgment_of_origin", go.transform);
    }
}
