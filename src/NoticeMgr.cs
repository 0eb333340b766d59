using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Notices are hud_notice labels under the GUI root, returned to the pool when their time is up.
/// </summary>
public class NoticeMgr : SingleTon<NoticeMgr>
{
    #region Function
    public GameObject Notice(string msg, float f_duration)
    {
        GameObject go_notice = SingleTon<GameObjectPoolMgr>.inst.Spawn("hud_notice", Vector3.zero, Quaternion.identity, SingleTon<GuiMgr>.inst.transform);
        go_notice.GetComponent<UILabel>().text = msg;
        SingleTon<GameObjectPoolMgr>.inst.Despawn(go_notice, f_duration);
        return go_notice;
    }

    /// <summary>
    /// Counts the whole seconds down, a second each, then calls act_on_complete.
    /// </summary>
    public void NoticeCountDown(float f_duration, Action act_on_complete)
    {
        StartCoroutine(CoNoticeCountDown((int)f_duration, act_on_complete));
    }

    IEnumerator CoNoticeCountDown(int n_sec, Action act_on_complete)
    {
        for (int i = n_sec; i > 0; i--)
        {
            Notice(i.ToString(), 1f);
            yield return new WaitForSeconds(1f);
        }
        act_on_complete();
    }

    public void NoticeGetItem(ITEM_ID item_id, int n_level, float f_duration)
    {
        ItemDataRow idr = SingleTon<DbMgr>.inst.gameObject.GetComponent<ItemDataTable>().items.Find(x => x.n_id == item_id);
        Notice(string.Format(SingleTon<LocaleMgr>.inst.Get("GET_ITEM_NOTICE"), SingleTon<LocaleMgr>.inst.Get(idr.name), n_level), f_duration);
    }

    /// <summary>
    /// The stage number, with the boss's name on a boss stage.
    /// </summary>
    public void NoticeStageInfo(string boss_name, int n_stage_num)
    {
        if (string.IsNullOrEmpty(boss_name))
        {
            Notice(string.Format(SingleTon<LocaleMgr>.inst.Get("STAGE_INFO_NOTICE"), n_stage_num), 2f);
        }
        else
        {
            Notice(string.Format(SingleTon<LocaleMgr>.inst.Get("BOSS_STAGE_INFO_NOTICE"), n_stage_num, boss_name), 2f);
        }
    }
    #endregion
}
