/*
 * CSV table of stage rows kept in stage_table.csv. AddValue parses one line into a StageDataRow
 * and appends it to items. GetValues turns the list back into a header line followed by one string
 * array per row, in the column order of headers. Init empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class StageDataTable : CsvDataTable
{
    public List<StageDataRow> items = new List<StageDataRow>();
    
    public StageDataTable() : base ()
    {
	}
    
    /// <summary>
    /// Fourteen columns. Their order must match the indices 0 to 13 used in GetValues and AddValue,
    /// so a new column needs changes in all three places.
    /// </summary>
    public static string[] headers = { 
    "id",
    "n_boss_stage_num",
    "name_locale",
    "desc_locale",
    "stage_icon_name",
    "n_enemy_1_min_char_id",
    "n_enemy_1_max_char_id",
    "n_enemy_2_min_char_id",
    "n_enemy_2_max_char_id",
    "n_enemy_3_min_char_id",
    "n_enemy_3_max_char_id",
    "n_boss_char_id",
    "n_boss_char_lv",
    "map_prf_name",};
    
    public override void Init()
    {
        items.Clear();
    }
    
    public override string fileName
    {
        get { return "stage_table.csv"; }
    }
    
    /// <summary>
    /// The header line is always added first, so an empty table still yields one line.
    /// </summary>
    public override List<string[]> GetValues()
    {
        List<string[]> content = new List<string[]>();
        content.Add(headers);
        
        foreach (var row in items)
        {
            // Sized from headers.Length, so every output line has 14 fields, ending with
            // map_prf_name at index 13.
            var arr_value = new string[headers.Length];
            arr_value[0] = row.n_id.ToString();
            arr_value[1] = row.n_boss_stage_num.ToString();
            arr_value[2] = row.name_locale;
            arr_value[3] = row.desc_locale;
            arr_value[4] = row.stage_icon_name;
            arr_value[5] = row.n_enemy_1_min_char_id.ToString();
            arr_value[6] = row.n_enemy_1_max_char_id.ToString();
            arr_value[7] = row.n_enemy_2_min_char_id.ToString();
            arr_value[8] = row.n_enemy_2_max_char_id.ToString();
            arr_value[9] = row.n_enemy_3_min_char_id.ToString();
            arr_value[10] = row.n_enemy_3_max_char_id.ToString();
            arr_value[11] = row.n_boss_char_id.ToString();
            arr_value[12] = row.n_boss_char_lv.ToString();
            arr_value[13] = row.map_prf_name;
            
            content.Add(arr_value);
        }
        
        return content;
    }
   
	/// <summary>
	/// Expects at least 14 fields in header order. A short array throws IndexOutOfRangeException,
	/// and int.Parse throws on a non-numeric value in any numeric column. In both cases nothing is
	/// appended. Text columns are stored as they come.
	/// </summary>
	public override void AddValue(string[] arr_line)
	{
	    StageDataRow row = new StageDataRow();
	    
        row.n_id = int.Parse(arr_line[0]);
        row.n_boss_stage_num = int.Parse(arr_line[1]);
        row.name_locale = arr_line[2];
        row.desc_locale = arr_line[3];
        row.stage_icon_name = arr_line[4];
        row.n_enemy_1_min_char_id = int.Parse(arr_line[5]);
        row.n_enemy_1_max_char_id = int.Parse(arr_line[6]);
        row.n_enemy_2_min_char_id = int.Parse(arr_line[7]);
        row.n_enemy_2_max_char_id = int.Parse(arr_line[8]);
        row.n_enemy_3_min_char_id = int.Parse(arr_line[9]);
        row.n_enemy_3_max_char_id = int.Parse(arr_line[10]);
        row.n_boss_char_id = int.Parse(arr_line[11]);
        row.n_boss_char_lv = int.Parse(arr_line[12]);
        row.map_prf_name = arr_line[13];
	    
	    items.Add(row);
	}
}
