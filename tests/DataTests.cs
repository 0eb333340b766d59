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

    /// <summary>Each table: Save writes over a file of the header alone the header and one '|'
    /// line a row, the shipped file's lines; Load (twice) reads them back to the same rows; a short line or a non-numeric cell in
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
            File.WriteAllLines(path, new[] { shipped[0] });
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
    public void StageLookupsFollowTheBossStagesAndEnemyRanges()
    {
        World.Boot();
        DbMgr db = DbMgr.inst;

        Assert.Equal(new[] { 1, 2, 2 }, new[] { 5, 6, 11 }.Select(n => db.GetStageDataRow(n).n_id));
        Assert.True(db.IsLastBossStage(10));
        Assert.False(db.IsLastBossStage(5));

        StageDataRow sdr = db.GetStageDataRow(3);
        sdr.n_enemy_1_min_char_id = 1; sdr.n_enemy_1_max_char_id = 2;
        sdr.n_enemy_2_min_char_id = 5; sdr.n_enemy_2_max_char_id = 6;
        sdr.n_enemy_3_min_char_id = 8; sdr.n_enemy_3_max_char_id = 10;
        HashSet<int> seen = new HashSet<int>();
        for (int i = 0; i < 200; i++) seen.Add(db.GetRandomStageEnemy(3));
        Assert.Equal(new[] { 1, 5, 8, 9 }, seen.OrderBy(x => x));
    }

    [Fact]
    public void RarityOffsetPropertyPrefabAndItemRarityUpRules()
    {
        World.Boot();
        DbMgr db = DbMgr.inst;

        Assert.Equal("knight", db.GetCharStatBaseDataRowByCharID(30, 1).classname);
        Assert.Equal("archer", db.GetCharStatBaseDataRowByCharID(30, 2).classname);

        Assert.False(db.IsClassItemRarityUpTime(ITEM_ID.Consume_Heart));
        GlobalApp.inst.m_d_class_item_levels[ITEM_ID.Consume_Heart] = 9;
        Assert.True(db.IsClassItemRarityUpTime(ITEM_ID.Consume_Heart));

        GameObject go = new GameObject("cha_smith");
        go.AddComponent<FieldCharacterSystem>().m_n_char_id = 60;
        Assert.Equal("eff_skill_ready_1", db.RefinePrfName("eff_skill_ready", go));
        go.GetComponent<FieldCharacterSystem>().m_n_char_id = 30;
        Assert.Equal("eff_skill_ready", db.RefinePrfName("eff_skill_ready", go));
    }

    [Fact]
    public void TweakAndPercentRandomLookups()
    {
        World.Boot(7);
        DbMgr db = DbMgr.inst;

        int[] tweaks = Enumerable.Range(0, 300).Select(i => db.GetTweakInt(100)).ToArray();
        Assert.Equal(90, tweaks.Min());
        Assert.Equal(110, tweaks.Max());
        Assert.Equal(9, db.GetTweakInt(9));
        Assert.DoesNotContain(Enumerable.Range(0, 50), i => db.GetProbOfPercent(0) || !db.GetProbOfPercent(100));
    }
}
