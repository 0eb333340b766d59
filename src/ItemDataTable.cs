/*
 * Loads and saves item definitions as '|'-separated rows through CsvDataTable, one ItemDataRow per
 * line, in the sixteen-column order of headers. The id and type columns are enum names, parsed
 * with Enum.Parse and written with ToString. Text columns are copied as they are, and numeric
 * columns are parsed with int.Parse into ObscuredInt fields. Copy transfers another row's values
 * into an existing instance, field by field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;



[Serializable]
public class ItemDataRow
{
	/// <summary>
	/// n_id is an ITEM_ID and not an int, so a row's id must be a member name or a number that
	/// Enum.Parse accepts.
	/// </summary>
	public ITEM_ID n_id ;
	public ITEM_TYPE n_type ;
	/// <summary>
	/// The string.Empty defaults keep unset text fields non-null in rows built in code. AddValue
	/// replaces them from the file.
	/// </summary>
	public string icon_name = string.Empty ;
	public string name = string.Empty ;
	public string desc_locale = string.Empty ;
	public ObscuredInt n_rarity = 0 ;
	public ObscuredInt n_cooltime = 0 ;
	public ObscuredInt n_req_char_lv = 0 ;
	public ObscuredInt n_ap ;
	public ObscuredInt n_dp ;
	public ObscuredInt n_hp ;
	public ObscuredInt n_cpr ;
	public ObscuredInt n_ms ;
	public ObscuredInt n_chase_range_r ;
	public ObscuredInt n_avoidance_rate ;
	public ObscuredInt n_sell_price ;

	/// <summary>
	/// Copies all sixteen fields, id and type included. Afterwards the string fields refer to the
	/// same string objects as those in idr.
	/// </summary>
	public void Copy( ItemDataRow idr )
	{
		this.n_id = idr.n_id ;
		this.n_type = idr.n_type ;
		this.icon_name = idr.icon_name ;
		this.name = idr.name ;
		this.desc_locale = idr.desc_locale ;
		this.n_rarity = idr.n_rarity ;
		this.n_cooltime = idr.n_cooltime ;
		this.n_req_char_lv = idr.n_req_char_lv ;
		this.n_ap = idr.n_ap ;
		this.n_dp = idr.n_dp ;
		this.n_hp = idr.n_hp ;
		this.n_cpr = idr.n_cpr ;
		this.n_ms = idr.n_ms ;
		this.n_chase_range_r = idr.n_chase_range_r ;
		this.n_avoidance_rate = idr.n_avoidance_rate ;
		this.n_sell_price = idr.n_sell_price ;
	}
}

public class ItemDataTable : CsvDataTable
{
	public List<ItemDataRow> items = new List<ItemDataRow>() ;

	public static string[] headers = new string[] {
		"id"
		,"type"
		,"icon_name"
		,"name"
		,"desc_locale"
		,"rarity"
		,"cooltime"
		,"req_char_lv"
		,"ap"
		,"dp"
		,"hp"
		,"cpr"
		,"ms"
		,"chase_range_r"
		,"avoidance_rate"
		,"sell_price"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "item_table.csv" ;}
	}

	public override List<string[]> GetValues()
	{
		List<string[]> values = new List<string[]>() ;

		values.Add( headers ) ;

		foreach( var item in items )
		{
			string[] arr_value = new string[headers.Length] ;

			// Column 0 gets the enum name of n_id rather than a number, which is the form AddValue
			// parses back at index 0.
			arr_value[0] = item.n_id.ToString() ;
			arr_value[1] = item.n_type.ToString() ;
			arr_value[2] = item.icon_name ;
			arr_value[3] = item.name ;
			arr_value[4] = item.desc_locale ;
			arr_value[5] = item.n_rarity.ToString() ;
			arr_value[6] = item.n_cooltime.ToString() ;
			arr_value[7] = item.n_req_char_lv.ToString() ;
			arr_value[8] = item.n_ap.ToString() ;
			arr_value[9] = item.n_dp.ToString() ;
			arr_value[10] = item.n_hp.ToString() ;
			arr_value[11] = item.n_cpr.ToString() ;
			arr_value[12] = item.n_ms.ToString() ;
			arr_value[13] = item.n_chase_range_r.ToString() ;
			arr_value[14] = item.n_avoidance_rate.ToString() ;
			arr_value[15] = item.n_sell_price.ToString() ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new ItemDataRow() ;
		
		// Any parse failure here throws and ends Load at this line, so items keeps only the rows
		// read before it.
		item.n_id = (ITEM_ID)Enum.Parse( typeof( ITEM_ID ), arr_line[0] ) ;
		item.n_type = (ITEM_TYPE)Enum.Parse( typeof( ITEM_TYPE ), arr_line[1] ) ;
		item.icon_name = arr_line[2] ;
		item.name = arr_line[3] ;
		item.desc_locale = arr_line[4] ;
		item.n_rarity = int.Parse( arr_line[5] ) ;
		item.n_cooltime = int.Parse( arr_line[6] ) ;
		item.n_req_char_lv = int.Parse( arr_line[7] ) ;
		item.n_ap = int.Parse( arr_line[8] ) ;
		item.n_dp = int.Parse( arr_line[9] ) ;
		item.n_hp = int.Parse( arr_line[10] ) ;
		item.n_cpr = int.Parse( arr_line[11] ) ;
		item.n_ms = int.Parse( arr_line[12] ) ;
		item.n_chase_range_r = int.Parse( arr_line[13] ) ;
		item.n_avoidance_rate = int.Parse( arr_line[14] ) ;
		item.n_sell_price = int.Parse( arr_line[15] ) ;
		
		items.Add( item ) ;
	}
}
