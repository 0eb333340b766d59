/*
 * Holds one stage's settings as a serializable data row with no load or save code of its own. A
 * new instance starts with the field initializers, such as 10 for n_boss_stage_num and "map_1" for
 * map_prf_name.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;



[Serializable]
public class StageDataRow
{
	public int n_id = 0 ;
	public Int32 n_boss_stage_num = 10 ;
	public string name_locale = string.Empty ;
	public string desc_locale = string.Empty ;
	public string stage_icon_name = string.Empty ;
	public int n_enemy_1_min_char_id = 30 ;
	public int n_enemy_1_max_char_id = 40 ;
	public int n_enemy_2_min_char_id = 30 ;
	public int n_enemy_2_max_char_id = 40 ;
	public int n_enemy_3_min_char_id = 30 ;
	public int n_enemy_3_max_char_id = 40 ;
	public int n_boss_char_id = 30 ;
	public ObscuredInt n_boss_char_lv = 10 ;
	public string map_prf_name = "map_1" ;
}
