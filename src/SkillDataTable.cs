/*
 * Stores skill rows, each holding an id, a name, a prefab name and six integer ratios kept as
 * ObscuredInt. It reads and writes them as '|'-separated text in the nine-column order of headers,
 * through CsvDataTable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;



[Serializable]
public class SkillDataRow
{
	public int n_id = 0 ;
	public string name ;
	public string prf_name ;
	/// <summary>
	/// The ratio fields have no initializers, so a row built in code holds the ObscuredInt default
	/// until they are set. Loaded rows get every field from the file.
	/// </summary>
	public ObscuredInt n_ap_ratio ;
	public ObscuredInt n_cooltime_ratio ;
	public ObscuredInt n_range_ratio_x ;
	public ObscuredInt n_range_ratio_z ;
	public ObscuredInt n_cc_time_ratio ;
	public ObscuredInt n_ready_time_ratio ;
}

public class SkillDataTable : CsvDataTable
{
	public List<SkillDataRow> items = new List<SkillDataRow>() ;

	public static string[] headers = new string[] {
		"id"
		,"name"
		,"prf_name"
		,"ap_ratio"
		,"cooltime_ratio"
		,"range_ratio_x"
		,"range_ratio_z"
		,"cc_time_ratio"
		,"ready_time_ratio"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "skill_table.csv" ;}
	}

	public override List<string[]> GetValues()
	{
		List<string[]> values = new List<string[]>() ;

		values.Add( headers ) ;

		foreach( var item in items )
		{
			string[] arr_value = new string[headers.Length] ;

			// These indices must match both headers and AddValue. Load relies on the header row
			// being written first, because it discards the first line unread.
			arr_value[0] = item.n_id.ToString() ;
			arr_value[1] = item.name ;
			arr_value[2] = item.prf_name ;
			arr_value[3] = item.n_ap_ratio.ToString() ;
			arr_value[4] = item.n_cooltime_ratio.ToString() ;
			arr_value[5] = item.n_range_ratio_x.ToString() ;
			arr_value[6] = item.n_range_ratio_z.ToString() ;
			arr_value[7] = item.n_cc_time_ratio.ToString() ;
			arr_value[8] = item.n_ready_time_ratio.ToString() ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new SkillDataRow() ;
		
		item.n_id = int.Parse( arr_line[0] ) ;
		item.name = arr_line[1] ;
		item.prf_name = arr_line[2] ;
		item.n_ap_ratio = int.Parse( arr_line[3] ) ;
		item.n_cooltime_ratio = int.Parse( arr_line[4] ) ;
		item.n_range_ratio_x = int.Parse( arr_line[5] ) ;
		item.n_range_ratio_z = int.Parse( arr_line[6] ) ;
		item.n_cc_time_ratio = int.Parse( arr_line[7] ) ;
		item.n_ready_time_ratio = int.Parse( arr_line[8] ) ;
		
		items.Add( item ) ;
	}
}
