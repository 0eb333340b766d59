/*
 * Loads and saves base character stats as '|'-separated rows, one CharStatBaseDataRow per line,
 * through the CsvDataTable base. Most stats and all skill ids are held as ObscuredInt: int.Parse
 * results are assigned to them by implicit conversion, and ToString writes them back. Copy takes
 * over another row's values, field by field, into an existing instance. headers, GetValues and
 * AddValue share one column order of 21 fields, indices 0 to 20, so a column that is added or
 * moved must be changed in all three.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;



[Serializable]
public class CharStatBaseDataRow
{
	public int n_id = 0 ;
	public string classname ;
	public string desc ;
	public ObscuredInt n_ap ;
	public ObscuredInt n_dp ;
	public ObscuredInt n_hp ;
	public ObscuredInt n_cpr ;
	public ObscuredInt n_ms ;
	public ObscuredInt n_chase_range_r ;
	public ObscuredInt n_avoidance_rate ;
	public ObscuredInt n_skill_cooltime ;
	public ObscuredInt n_skill_range_x ;
	public ObscuredInt n_skill_range_z ;
	public ObscuredInt n_skill_cc_time ;
	public ObscuredInt n_skill_ready_time ;
	/// <summary>
	/// Skill 1 defaults to 0 and skills 2 and 3 default to -1, in both the normal set and the boss
	/// set. These defaults matter only for rows built in code, since AddValue overwrites every one
	/// of them.
	/// </summary>
	public ObscuredInt n_skill_1_id = 0 ;
	public ObscuredInt n_skill_2_id = -1 ;
	public ObscuredInt n_skill_3_id = -1 ;
	public ObscuredInt n_skill_1_id_when_boss = 0 ;
	public ObscuredInt n_skill_2_id_when_boss = -1 ;
	public ObscuredInt n_skill_3_id_when_boss = -1 ;

	/// <summary>
	/// Overwrites every field of this row with the matching field of csbdr, n_id included, so
	/// afterwards the two rows hold the same values. A null csbdr throws NullReferenceException on
	/// the first read.
	/// </summary>
	public void Copy( CharStatBaseDataRow csbdr )
	{
		this.n_id = csbdr.n_id ;
		this.classname = csbdr.classname ;
		this.desc = csbdr.desc ;
		this.n_ap = csbdr.n_ap ;
		this.n_dp = csbdr.n_dp ;
		this.n_hp = csbdr.n_hp ;
		this.n_cpr = csbdr.n_cpr ;
		this.n_ms = csbdr.n_ms ;
		this.n_chase_range_r = csbdr.n_chase_range_r ;
		this.n_avoidance_rate = csbdr.n_avoidance_rate ;
		this.n_skill_cooltime = csbdr.n_skill_cooltime ;
		this.n_skill_range_x = csbdr.n_skill_range_x ;
		this.n_skill_range_z = csbdr.n_skill_range_z ;
		this.n_skill_cc_time = csbdr.n_skill_cc_time ;
		this.n_skill_ready_time = csbdr.n_skill_ready_time ;
		this.n_skill_1_id = csbdr.n_skill_1_id ;
		this.n_skill_2_id = csbdr.n_skill_2_id ;
		this.n_skill_3_id = csbdr.n_skill_3_id ;
		this.n_skill_1_id_when_boss = csbdr.n_skill_1_id_when_boss ;
		this.n_skill_2_id_when_boss = csbdr.n_skill_2_id_when_boss ;
		this.n_skill_3_id_when_boss = csbdr.n_skill_3_id_when_boss ;
	}
}

[ExecuteInEditMode]
public class CharStatBaseDataTable : CsvDataTable
{
	public List<CharStatBaseDataRow> items = new List<CharStatBaseDataRow>() ;

	/// <summary>
	/// The bracketed ranges and the *100 suffixes are only header text. Neither GetValues nor
	/// AddValue checks or scales a value, so whatever integer the file holds is stored as it is.
	/// </summary>
	public static string[] headers = new string[] {
		"id"
		,"classname"
		,"desc"
		,"ap[50~150]"
		,"dp[5~15]"
		,"hp[500~1500]"
		,"cpr[0~20]"
		,"ms[2~3]*100"
		,"chase_range_r[3~5]*100"
		,"avoidance_rate[10~50]"
		,"skill_cooltime[1~3]*100"
		,"skill_range_x[2~4]*100"
		,"skill_range_z[2~4]*100"
		,"skill_cc_time[0~2]*100"
		,"skill_ready_time[0~2]*100"
		,"skill_1_id"
		,"skill_2_id"
		,"skill_3_id"
		,"skill_1_id_when_boss"
		,"skill_2_id_when_boss"
		,"skill_3_id_when_boss"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "char_stat_base_table.csv" ;}
	}

	public override List<string[]> GetValues()
	{
		List<string[]> values = new List<string[]>() ;

		values.Add( headers ) ;

		foreach( var item in items )
		{
			string[] arr_value = new string[headers.Length] ;

			arr_value[0] = item.n_id.ToString() ;
			arr_value[1] = item.classname ;
			arr_value[2] = item.desc ;
			arr_value[3] = item.n_ap.ToString() ;
			arr_value[4] = item.n_dp.ToString() ;
			arr_value[5] = item.n_hp.ToString() ;
			arr_value[6] = item.n_cpr.ToString() ;
			arr_value[7] = item.n_ms.ToString() ;
			arr_value[8] = item.n_chase_range_r.ToString() ;
			arr_value[9] = item.n_avoidance_rate.ToString() ;
			arr_value[10] = item.n_skill_cooltime.ToString() ;
			arr_value[11] = item.n_skill_range_x.ToString() ;
			arr_value[12] = item.n_skill_range_z.ToString() ;
			arr_value[13] = item.n_skill_cc_time.ToString() ;
			arr_value[14] = item.n_skill_ready_time.ToString() ;
			arr_value[15] = item.n_skill_1_id.ToString() ;
			arr_value[16] = item.n_skill_2_id.ToString() ;
			arr_value[17] = item.n_skill_3_id.ToString() ;
			arr_value[18] = item.n_skill_1_id_when_boss.ToString() ;
			arr_value[19] = item.n_skill_2_id_when_boss.ToString() ;
			arr_value[20] = item.n_skill_3_id_when_boss.ToString() ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new CharStatBaseDataRow() ;
		
		// int.Parse throws on an empty or non-numeric field, and a line with fewer than 21 fields
		// throws IndexOutOfRangeException. Either way, Load stops at that line and keeps the rows
		// added before it.
		item.n_id = int.Parse( arr_line[0] ) ;
		item.classname = arr_line[1] ;
		item.desc = arr_line[2] ;
		item.n_ap = int.Parse( arr_line[3] ) ;
		item.n_dp = int.Parse( arr_line[4] ) ;
		item.n_hp = int.Parse( arr_line[5] ) ;
		item.n_cpr = int.Parse( arr_line[6] ) ;
		item.n_ms = int.Parse( arr_line[7] ) ;
		item.n_chase_range_r = int.Parse( arr_line[8] ) ;
		item.n_avoidance_rate = int.Parse( arr_line[9] ) ;
		item.n_skill_cooltime = int.Parse( arr_line[10] ) ;
		item.n_skill_range_x = int.Parse( arr_line[11] ) ;
		item.n_skill_range_z = int.Parse( arr_line[12] ) ;
		item.n_skill_cc_time = int.Parse( arr_line[13] ) ;
		item.n_skill_ready_time = int.Parse( arr_line[14] ) ;
		item.n_skill_1_id = int.Parse( arr_line[15] ) ;
		item.n_skill_2_id = int.Parse( arr_line[16] ) ;
		item.n_skill_3_id = int.Parse( arr_line[17] ) ;
		item.n_skill_1_id_when_boss = int.Parse( arr_line[18] ) ;
		item.n_skill_2_id_when_boss = int.Parse( arr_line[19] ) ;
		item.n_skill_3_id_when_boss = int.Parse( arr_line[20] ) ;
		
		items.Add( item ) ;
	}
}
