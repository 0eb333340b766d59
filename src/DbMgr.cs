using System;
using UnityEngine;

/// <summary>
/// Holds the data tables as components of its own GameObject; read a table with
/// DbMgr.inst.gameObject.GetComponent&lt;XxxDataTable&gt;().
/// </summary>
public class DbMgr : SingleTon<DbMgr>
{
    #region Function
    void Awake()
    {
        Type[] table_types = {
            typeof(ItemDataTable), typeof(SkillDataTable), typeof(StageDataTable), typeof(StoryDataTable),
            typeof(ShopItemDataTable), typeof(LocalizationDataTable), typeof(CraftDataTable),
            typeof(CharacterDataTable), typeof(CharStatBaseDataTable), typeof(CameraFollowPresetDataTable) };

        foreach (Type t in table_types)
        {
            CsvDataTable table = (CsvDataTable)gameObject.AddComponent(t);
            table.Load();
        }
    }

    #region Stage
    /// <summary>
    /// The first row whose boss stage is at or past n; past the end, the last row.
    /// </summary>
    public StageDataRow GetStageDataRow(int n_stage_num)
    {
        StageDataTable sdt = GetComponent<StageDataTable>();
        StageDataRow sdr = sdt.items.Find(x => x.n_boss_stage_num >= n_stage_num);
        return sdr ?? sdt.items[sdt.items.Count - 1];
    }

    public bool IsLastBossStage(int n_stage_num)
    {
        StageDataTable sdt = GetComponent<StageDataTable>();
        return sdt.items[sdt.items.Count - 1].n_boss_stage_num == n_stage_num;
    }

    public int GetContinueReward(int n_stage_num)
    {
        return n_stage_num * 10;
    }

    /// <summary>
    /// One of the stage row's three enemy ranges at random, then an id in it (max excluded).
    /// </summary>
    public int GetRandomStageEnemy(int n_stage_num)
    {
        StageDataRow sdr = GetStageDataRow(n_stage_num);
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0: return UnityEngine.Random.Range(sdr.n_enemy_1_min_char_id, sdr.n_enemy_1_max_char_id);
            case 1: return UnityEngine.Random.Range(sdr.n_enemy_2_min_char_id, sdr.n_enemy_2_max_char_id);
            default: return UnityEngine.Random.Range(sdr.n_enemy_3_min_char_id, sdr.n_enemy_3_max_char_id);
        }
    }
    #endregion

    #region Story, Skill, Shop
    public int GetStoryDataCnt()
    {
        return GetComponent<StoryDataTable>().items.Count;
    }

    public StoryDataRow GetStoryDataRow(int n_idx)
    {
        return GetComponent<StoryDataTable>().items[n_idx];
    }

    public SkillDataRow GetSkillDataRow(int n_id)
    {
        return GetComponent<SkillDataTable>().items.Find(x => x.n_id == n_id);
    }

    public ShopItemDataRow GetShopItemDataRow(StorePanel.STORE_ITEM_ID n_id)
    {
        return GetComponent<ShopItemDataTable>().items.Find(x => x.n_id == n_id);
    }

    /// <summary>
    /// The smallest pack of that item in the shop.
    /// </summary>
    public int GetVideoPlayRewardItemValue(ITEM_ID item_id)
    {
        int n_min = int.MaxValue;
        foreach (ShopItemDataRow sidr in GetComponent<ShopItemDataTable>().items)
        {
            if (sidr.item_id == item_id && sidr.n_item_value < n_min)
            {
                n_min = sidr.n_item_value;
            }
        }
        return n_min;
    }
    #endregion

    #region Item
    ItemDataRow GetItemDataRow(ITEM_ID item_id)
    {
        return GetComponent<ItemDataTable>().items.Find(x => x.n_id == item_id);
    }

    public ITEM_TYPE GetItemType(ITEM_ID item_id)
    {
        return GetItemDataRow(item_id).n_type;
    }

    public string GetIconItemSpriteName(ITEM_ID item_id)
    {
        return GetItemDataRow(item_id).icon_name;
    }

    public string GetConsumeItemDesc(ITEM_ID item_id)
    {
        return SingleTon<LocaleMgr>.inst.Get(GetItemDataRow(item_id).desc_locale);
    }

    /// <summary>
    /// The next level of the item is a 10th one.
    /// </summary>
    public bool IsClassItemRarityUpTime(ITEM_ID item_id)
    {
        return (SingleTon<GlobalApp>.inst.GetOwnClassItemLevel(item_id) + 1) % 10 == 0;
    }

    public int GetItemLevelUpCost(ITEM_ID item_id, int n_level)
    {
        return GetItemDataRow(item_id).n_sell_price * n_level;
    }

    public int GetItemRarityUpCost(ITEM_ID item_id, int n_level)
    {
        return GetItemLevelUpCost(item_id, n_level) * 10;
    }
    #endregion

    #region Character
    CharacterDataRow GetCharacterDataRow(int n_char_id)
    {
        return GetComponent<CharacterDataTable>().items.Find(x => x.n_id == n_char_id);
    }

    /// <summary>
    /// Row n_stat_base_id + n_rarity - 1 of the character.
    /// </summary>
    public CharStatBaseDataRow GetCharStatBaseDataRowByCharID(int n_char_id, int n_rarity)
    {
        int n_id = GetCharacterDataRow(n_char_id).n_stat_base_id + n_rarity - 1;
        return GetComponent<CharStatBaseDataTable>().items.Find(x => x.n_id == n_id);
    }

    public int GetRelStatHp(int n_base, int n_level)
    {
        return n_base + n_base * (n_level - 1) / 10;
    }

    public int GetRelStatAp(int n_base, int n_level)
    {
        return n_base + n_base * (n_level - 1) / 10;
    }

    public bool IsCharRarityUpTime(int n_level)
    {
        return n_level % 10 == 0;
    }

    public int GetCharLevelUpCost(int n_level)
    {
        return n_level * 100;
    }

    public int GetCharRarityUpCost(int n_level)
    {
        return n_level;
    }

    /// <summary>
    /// The priest is character 43.
    /// </summary>
    public string GetPriestPrefabName(int n_level)
    {
        return GetCharacterDataRow(43).prf_name;
    }

    /// <summary>
    /// prf + "_" + the source character's property where that is not 0, else prf.
    /// </summary>
    public string RefinePrfName(string prf_name, GameObject go_src)
    {
        int n_property = GetCharacterDataRow(go_src.GetComponent<FieldCharacterSystem>().m_n_char_id).n_property;
        return n_property != 0 ? prf_name + "_" + n_property : prf_name;
    }
    #endregion

    #region Random, NavMesh
    public bool GetProbOfPercent(int n_percent)
    {
        return UnityEngine.Random.Range(0, 100) < n_percent;
    }

    /// <summary>
    /// n varied at random by up to a tenth either way.
    /// </summary>
    public int GetTweakInt(int n_value)
    {
        int n_tweak = Math.Abs(n_value) / 10;
        return n_value + UnityEngine.Random.Range(-n_tweak, n_tweak + 1);
    }

    public Vector3 GetNearNavMeshPos(Vector3 v, float f_radius)
    {
        NavMeshHit hit;
        return NavMesh.SamplePosition(v, out hit, f_radius, -1) ? hit.position : v;
    }
    #endregion
    #endregion
}
