using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    static T Table<T>() where T : CsvDataTable
    {
        return DbMgr.inst.gameObject.GetComponent<T>();
    }

    static string[] Lines(CsvDataTable table)
    {
        return table.GetValues().Select(a => string.Join("|", a)).ToArray();
    }

    /// <summary>Each table: Save writes the header and one '|' line a row, the shipped file's
    /// lines; Load (twice) reads them back to the same rows; a short line or a non-numeric cell in
    /// the given column throws and keeps the rows before it. The shipped file is put back.</summary>
    [Theory]
    [InlineData(typeof(ItemDataTable), 15)]
    [InlineData(typeof(SkillDataTable), 3)]
    [InlineData(typeof(StageDataTable), 1)]
    [InlineData(typeof(StoryDataTable), 0)]
    [InlineData(typeof(ShopItemDataTable), 4)]
    [InlineData(typeof(LocalizationDataTable), -1)]
    [InlineData(typeof(CraftDataTable), 0)]
    [InlineData(typeof(CharacterDataTable), 5)]
    [InlineData(typeof(CharStatBaseDataTable), 20)]
    [InlineData(typeof(CameraFollowPresetDataTable), 9)]
    public void SaveWritesEachRowThatLoadReadsBack(Type type, int n_num_col)
    {
        World.Boot();
        CsvDataTable table = (CsvDataTable)DbMgr.inst.GetComponent(type);
        string path = Application.dataPath + "/Data/" + table.fileName;
        string[] shipped = File.ReadAllLines(path);
        try
        {
            Assert.True(shipped.Length > 1);
            table.Save();
            Assert.Equal(shipped, File.ReadAllLines(path));

            table.Init();
            table.Load();
            table.Load();
            Assert.Equal(shipped, Lines(table));

            string[] cells = shipped[1].Split('|');
            File.WriteAllLines(path, shipped.Append(cells[0]));
            Assert.Throws<IndexOutOfRangeException>(() => table.Load());
            Assert.Equal(shipped, Lines(table));

            if (n_num_col >= 0)
            {
                cells[n_num_col] = "x1";
                File.WriteAllLines(path, shipped.Append(string.Join("|", cells)));
                Assert.Throws<FormatException>(() => table.Load());
                Assert.Equal(shipped, Lines(table));
            }
        }
        finally
        {
            File.WriteAllLines(path, shipped);
        }
    }

    [Fact]
    public void ShippedTablesLoadAtBootWithTheRowsTheJobsNeed()
    {
        string log = World.Output(() => World.Boot());
        Assert.DoesNotContain("Error", log);
        DbMgr db = DbMgr.inst;
        Func<string, bool> known = key => LocaleMgr.inst.Get(key) != key;
        Func<string, bool> prefab = name => Resources.Load("ExportedAssets/" + name) != null;

        foreach (ITEM_ID id in Enum.GetValues(typeof(ITEM_ID)))
        {
            if (id == ITEM_ID.NONE) continue;
            ItemDataRow idr = Table<ItemDataTable>().items.Find(x => x.n_id == id);
            Assert.True(idr != null && known(idr.name) && known(idr.desc_locale), id.ToString());
        }
        foreach (StorePanel.STORE_ITEM_ID sid in Enum.GetValues(typeof(StorePanel.STORE_ITEM_ID)))
        {
            Assert.NotNull(db.GetShopItemDataRow(sid));
        }

        List<CharacterDataRow> chars = Table<CharacterDataTable>().items;
        foreach (int id in new[] { 0, 43, 57, 59, 60 }) Assert.Contains(chars, x => x.n_id == id);
        foreach (CharacterDataRow cdr in chars)
        {
            Assert.True(prefab(cdr.prf_name), cdr.prf_name);
            CharStatBaseDataRow csbdr = db.GetCharStatBaseDataRowByCharID(cdr.n_id, cdr.n_rarity);
            Assert.NotNull(csbdr);
            foreach (int skill in new int[] { csbdr.n_skill_1_id, csbdr.n_skill_2_id, csbdr.n_skill_3_id,
                csbdr.n_skill_1_id_when_boss, csbdr.n_skill_2_id_when_boss, csbdr.n_skill_3_id_when_boss })
            {
                if (skill >= 0) Assert.True(prefab(db.GetSkillDataRow(skill).prf_name));
            }
        }

        List<StageDataRow> stages = Table<StageDataTable>().items;
        Assert.True(stages.Count >= 2);
        foreach (StageDataRow sdr in stages)
        {
            Assert.True(known(sdr.name_locale) && prefab(sdr.map_prf_name));
            Assert.Contains(chars, x => x.n_id == sdr.n_boss_char_id);
            int[] ranges = { sdr.n_enemy_1_min_char_id, sdr.n_enemy_1_max_char_id, sdr.n_enemy_2_min_char_id,
                sdr.n_enemy_2_max_char_id, sdr.n_enemy_3_min_char_id, sdr.n_enemy_3_max_char_id };
            for (int i = 0; i < 6; i += 2)
            {
                for (int id = ranges[i]; id < Math.Max(ranges[i] + 1, ranges[i + 1]); id++) Assert.Contains(chars, x => x.n_id == id);
            }
        }

        List<StoryDataRow> story = Table<StoryDataTable>().items;
        foreach (STORY_CONTENT_TYPE ct in new[] { STORY_CONTENT_TYPE.STORY_BEGIN, STORY_CONTENT_TYPE.STORY_END })
        {
            Assert.Contains(story, x => x.content_type == ct);
        }
        for (STORY_DIRECT_TYPE dt = STORY_DIRECT_TYPE.SPEECH; dt < STORY_DIRECT_TYPE.MAX; dt++)
        {
            Assert.Contains(story, x => x.direct_type == dt);
        }
        Assert.All(story.FindAll(x => x.direct_type == STORY_DIRECT_TYPE.SPEECH), x => Assert.True(known(x.arg1)));
        Assert.Contains(Table<CameraFollowPresetDataTable>().items, x => x.preset_name == "story_closeup");
        foreach (string key in new[] { "GREAT_CHANCE", "YouNeedToUpgradeCharacterToBeStronger", "YouNeedToUpgradeConsumeItemToBeStronger",
            "SANTA_APPEAR_NOTICE", "DEALER_APPEAR_NOTICE", "SMITH_APPEAR_NOTICE", "Continue???", "LackOfDiamond", "LackOfGold",
            "NoMoreClassItem", "PurchaseFailed", "GET_ITEM_NOTICE", "STAGE_INFO_NOTICE", "BOSS_STAGE_INFO_NOTICE",
            "RateApp", "FacebookLike", "TwitterFollow" })
        {
            Assert.True(known(key), key);
        }
    }

    [Fact]
    public void StageLookupsFollowTheBossStagesAndEnemyRanges()
    {
        World.Boot();
        DbMgr db = DbMgr.inst;

        Assert.Equal(new[] { 1, 2, 2 }, new[] { 5, 6, 11 }.Select(n => db.GetStageDataRow(n).n_id));
        Assert.True(db.IsLastBossStage(10));
        Assert.False(db.IsLastBossStage(5));
        Assert.False(db.IsLastBossStage(11));
        Assert.Equal(70, db.GetContinueReward(7));

        StageDataRow sdr = db.GetStageDataRow(3);
        sdr.n_enemy_1_min_char_id = 1; sdr.n_enemy_1_max_char_id = 2;
        sdr.n_enemy_2_min_char_id = 5; sdr.n_enemy_2_max_char_id = 6;
        sdr.n_enemy_3_min_char_id = 8; sdr.n_enemy_3_max_char_id = 10;
        HashSet<int> seen = new HashSet<int>();
        for (int i = 0; i < 200; i++) seen.Add(db.GetRandomStageEnemy(3));
        Assert.Equal(new[] { 1, 5, 8, 9 }, seen.OrderBy(x => x));
    }

    [Fact]
    public void ItemAndCharacterLookupsGiveTheTableValuesAndCosts()
    {
        World.Boot();
        DbMgr db = DbMgr.inst;

        Assert.Equal(ITEM_TYPE.Consume, db.GetItemType(ITEM_ID.Consume_Heart));
        Assert.Equal(ITEM_TYPE.Equip, db.GetItemType(ITEM_ID.Equip_Sword));
        Assert.Equal("icon_item_wealth_bluestar", db.GetIconItemSpriteName(ITEM_ID.Wealth_Bluestar));
        Assert.Equal("Heals the hero by {0}.", db.GetConsumeItemDesc(ITEM_ID.Consume_Heart));

        Assert.Equal("knight", db.GetCharStatBaseDataRowByCharID(30, 1).classname);
        Assert.Equal("archer", db.GetCharStatBaseDataRowByCharID(30, 2).classname);
        Assert.Equal(2000, db.GetRelStatHp(1000, 11));
        Assert.Equal(16, db.GetRelStatAp(15, 2));

        Assert.Equal(new[] { false, true }, new[] { 9, 20 }.Select(db.IsCharRarityUpTime));
        Assert.Equal(700, db.GetCharLevelUpCost(7));
        Assert.Equal(7, db.GetCharRarityUpCost(7));
        Assert.False(db.IsClassItemRarityUpTime(ITEM_ID.Consume_Heart));
        GlobalApp.inst.m_d_class_item_levels[ITEM_ID.Consume_Heart] = 9;
        Assert.True(db.IsClassItemRarityUpTime(ITEM_ID.Consume_Heart));
        Assert.Equal(150, db.GetItemLevelUpCost(ITEM_ID.Consume_Heart, 3));
        Assert.Equal(1500, db.GetItemRarityUpCost(ITEM_ID.Consume_Heart, 3));

        Assert.Equal("cha_priest", db.GetPriestPrefabName(5));
        GameObject go = new GameObject("cha_smith");
        go.AddComponent<FieldCharacterSystem>().m_n_char_id = 60;
        Assert.Equal("eff_skill_ready_1", db.RefinePrfName("eff_skill_ready", go));
        go.GetComponent<FieldCharacterSystem>().m_n_char_id = 30;
        Assert.Equal("eff_skill_ready", db.RefinePrfName("eff_skill_ready", go));
    }

    [Fact]
    public void RandomRewardAndNavMeshLookups()
    {
        World.Boot(7);
        DbMgr db = DbMgr.inst;

        int[] tweaks = Enumerable.Range(0, 300).Select(i => db.GetTweakInt(100)).ToArray();
        Assert.Equal(90, tweaks.Min());
        Assert.Equal(110, tweaks.Max());
        Assert.InRange(Enumerable.Range(0, 100).Select(i => db.GetTweakInt(-50)).Min(), -55, -45);
        Assert.Equal(9, db.GetTweakInt(9));
        Assert.DoesNotContain(Enumerable.Range(0, 50), i => db.GetProbOfPercent(0) || !db.GetProbOfPercent(100));

        Assert.Equal(100, db.GetVideoPlayRewardItemValue(ITEM_ID.Wealth_Gold));
        Assert.Equal(1, db.GetVideoPlayRewardItemValue(ITEM_ID.Wealth_Bluestar));
        Assert.Equal(10, db.GetVideoPlayRewardItemValue(ITEM_ID.Wealth_Diamond));

        Assert.Equal(new Vector3(1, 0, 2), db.GetNearNavMeshPos(new Vector3(1, 0.5f, 2), 1f));
        Assert.Equal(new Vector3(1, 5, 2), db.GetNearNavMeshPos(new Vector3(1, 5, 2), 1f));
    }
}
