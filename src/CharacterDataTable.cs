/*
 * Keeps a list of character rows and reads and writes them as '|'-separated text in the six-column
 * order of headers, through CsvDataTable. Each row holds its name, prf_name, stat_base_id, rarity
 * and property.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



[Serializable]
public class CharacterDataRow
{
	public int n_id = 0 ;
	public string name ;
	public string prf_name ;
	public int n_stat_base_id = 0 ;
	public int n_rarity = 0 ;
	public int n_property = 0 ;
}

[ExecuteInEditMode]
public class CharacterDataTable : CsvDataTable
{
	public List<CharacterDataRow> items = new List<CharacterDataRow>() ;

	public static string[] headers = new string[] {
		"id"
		,"name"
		,"prf_name"
		,"stat_base_id"
		,"rarity"
		,"property"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "character_table.csv" ;}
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
			arr_value[2] = item.prf_name ;
			arr_value[3] = item.n_stat_base_id.ToString() ;
			arr_value[4] = item.n_rarity.ToString() ;
			arr_value[5] = item.n_property.ToString() ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new CharacterDataRow() ;
		
		// Fields are taken by position, 0 to 5, and any extra trailing fields on a line are
		// ignored. A name or prf_name saved as null comes back as an empty string, because
		// StringBuilder.Append writes nothing for null.
		item.n_id = int.Parse( arr_line[0] ) ;
		item.name = arr_line[1] ;
		item.prf_name = arr_line[2] ;
		item.n_stat_base_id = int.Parse( arr_line[3] ) ;
		item.n_rarity = int.Parse( arr_line[4] ) ;
		item.n_property = int.Parse( arr_line[5] ) ;
		
		items.Add( item ) ;
	}
}
