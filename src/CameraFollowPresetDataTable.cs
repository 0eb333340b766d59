/*
 * Holds camera-follow presets as a list of rows and converts them to and from '|'-separated text
 * through the CsvDataTable base. Load in the base clears the list through Init, skips the header
 * line and passes each later line, already split into fields, to AddValue. Save writes whatever
 * GetValues returns, with the header row first. The column order in headers, the indices in
 * GetValues and the indices in AddValue must stay in step, because columns are matched by position
 * and not by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



[Serializable]
public class CameraFollowPresetDataRow
{
	/// <summary>
	/// Every numeric field is a plain int, so offsets, speed and damping are whole numbers in the
	/// file. These defaults apply only to rows created in code, because AddValue sets every field
	/// from the line.
	/// </summary>
	public int n_id = 0 ;
	public string preset_name = string.Empty ;
	public int n_pos_offset_x = 0 ;
	public int n_pos_offset_y = 0 ;
	public int n_pos_offset_z = 0 ;
	public int n_rot_offset_x = 0 ;
	public int n_rot_offset_y = 0 ;
	public int n_rot_offset_z = 0 ;
	public int n_follow_speed = 0 ;
	public int n_rotate_damping = 0 ;
}

public class CameraFollowPresetDataTable : CsvDataTable
{
	public List<CameraFollowPresetDataRow> items = new List<CameraFollowPresetDataRow>() ;

	public static string[] headers = new string[] {
		"id"
		,"preset_name"
		,"pos_offset_x"
		,"pos_offset_y"
		,"pos_offset_z"
		,"rot_offset_x"
		,"rot_offset_y"
		,"rot_offset_z"
		,"follow_speed"
		,"rotate_damping"
	};

	public override void Init()
	{
		items.Clear() ;
	}

	public override string fileName
	{
		get{ return "camera_follow_preset_table.csv" ;}
	}

	public override List<string[]> GetValues()
	{
		List<string[]> values = new List<string[]>() ;

		values.Add( headers ) ;

		foreach( var item in items )
		{
			string[] arr_value = new string[headers.Length] ;

			arr_value[0] = item.n_id.ToString() ;
			arr_value[1] = item.preset_name ;
			arr_value[2] = item.n_pos_offset_x.ToString() ;
			arr_value[3] = item.n_pos_offset_y.ToString() ;
			arr_value[4] = item.n_pos_offset_z.ToString() ;
			arr_value[5] = item.n_rot_offset_x.ToString() ;
			arr_value[6] = item.n_rot_offset_y.ToString() ;
			arr_value[7] = item.n_rot_offset_z.ToString() ;
			arr_value[8] = item.n_follow_speed.ToString() ;
			arr_value[9] = item.n_rotate_damping.ToString() ;

			values.Add( arr_value ) ;
		}

		return values ;
	}

	public override void AddValue( string[] arr_line )
	{
		var item = new CameraFollowPresetDataRow() ;
		
		item.n_id = int.Parse( arr_line[0] ) ;
		item.preset_name = arr_line[1] ;
		item.n_pos_offset_x = int.Parse( arr_line[2] ) ;
		item.n_pos_offset_y = int.Parse( arr_line[3] ) ;
		item.n_pos_offset_z = int.Parse( arr_line[4] ) ;
		item.n_rot_offset_x = int.Parse( arr_line[5] ) ;
		item.n_rot_offset_y = int.Parse( arr_line[6] ) ;
		item.n_rot_offset_z = int.Parse( arr_line[7] ) ;
		item.n_follow_speed = int.Parse( arr_line[8] ) ;
		item.n_rotate_damping = int.Parse( arr_line[9] ) ;
		
		items.Add( item ) ;
	}
}
