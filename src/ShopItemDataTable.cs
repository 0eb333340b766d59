/*
 * Loads and saves shop entries as '|'-separated rows of eleven columns through CsvDataTable. Four
 * columns are enum names parsed with Enum.Parse into StorePanel.STORE_ITEM_ID,
 * StorePanel.STORE_ITEM_TAG, ITEM_ID and COST_ID. Two columns are integers held as ObscuredInt,
 * and the remaining five are stored as text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


[Serializable]
public class ShopItemDataRow
{
	public StorePanel.STORE_ITEM_ID n_id ;
	public string name ;
	public StorePanel.STORE_ITEM_TAG n_tag ;
	public ITEM_ID item_id ;
	public ObscuredInt n_item_value ;
	public COST_ID cost_id ;
	public ObscuredInt n_cost_value ;
	/// <summary>
	/// The key and locale strings default to string.Empty, but name has no default and stays null
	/// in a row built in code until it is set. Save writes a null as an empty field.
	/// </summary>
	public String astore_key = string.Empty ;
	public String item_desc_locale = string.Empty ;
	public String nstore_key = string.Empty ;
	public String tstore_key = string.Empty ;
}

public class ShopItemDataTable : CsvDataTable
{
	public List<ShopItemDataRow> items = new List<ShopItemDataRow>() ;

	public static string[] headers = new string[] {
		"id"
		,"name"
		,"tag"
		,"item_id"
		,"item_value"
		,"cost_id"
		,"cost_value"
		,"astore_key"
		,"item_desc_locale"
		,"nstore_key"
		,"tstore_key"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "shop_item_table.csv" ;}
	}

	public override List<string[]> GetValues()
	{
		List<string[]> values = new List<string[]>() ;

		values.Add( headers ) ;

		foreach( var item in items )
		{
			string[] arr_value = new string[headers.Length] ;

			arr_value[0] = item.n_id.ToString() ;
			arr_value[1] = item.name ;
			arr_value[2] = item.n_tag.ToString() ;
			arr_value[3] = item.item_id.ToString() ;
			arr_value[4] = item.n_item_value.ToString() ;
			arr_value[5] = item.cost_id.ToString() ;
			arr_value[6] = item.n_cost_value.ToString() ;
			arr_value[7] = item.astore_key ;
			arr_value[8] = item.item_desc_locale ;
			arr_value[9] = item.nstore_key ;
			arr_value[10] = item.tstore_key ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new ShopItemDataRow() ;
		
		// Each enum column must hold a member name or a number of its own enum type. A name that
		// this enum does not define throws ArgumentException and stops Load at this line.
		item.n_id = (StorePanel.STORE_ITEM_ID)Enum.Parse( typeof( StorePanel.STORE_ITEM_ID ), arr_line[0] ) ;
		item.name = arr_line[1] ;
		item.n_tag = (StorePanel.STORE_ITEM_TAG)Enum.Parse( typeof( StorePanel.STORE_ITEM_TAG ), arr_line[2] ) ;
		item.item_id = (ITEM_ID)Enum.Parse( typeof( ITEM_ID ), arr_line[3] ) ;
		item.n_item_value = int.Parse( arr_line[4] ) ;
		item.cost_id = (COST_ID)Enum.Parse( typeof( COST_ID ), arr_line[5] ) ;
		item.n_cost_value = int.Parse( arr_line[6] ) ;
		item.astore_key = arr_line[7] ;
		item.item_desc_locale = arr_line[8] ;
		item.nstore_key = arr_line[9] ;
		item.tstore_key = arr_line[10] ;
		
		items.Add( item ) ;
	}
}
