using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The GUI root: one panel per GAME_PANEL_TYPE from prefab panel_&lt;type in snake_case&gt;, the modal
/// loading screen and the popup dialog, all built hidden.
/// </summary>
public class GuiMgr : SingleTon<GuiMgr>
{
    public enum GAME_PANEL_TYPE
    {
        Intro,
        LobbyHome,
        ActionReward,
        StageBattle,
        ReviveChoose,
        StageResult,
        StoryBegin,
        StoryEnd,
        Store,
        Item,
        VideoAd
    }

    #region Data Member
    private Dictionary<GAME_PANEL_TYPE, GameObject> m_d_panels = new Dictionary<GAME_PANEL_TYPE, GameObject>();
    private GameObject m_go_loading;
    #endregion


    #region Function
    void Awake()
    {
        foreach (GAME_PANEL_TYPE gpt in Enum.GetValues(typeof(GAME_PANEL_TYPE)))
        {
            string prf_name = "panel_" + Regex.Replace(gpt.ToString(), "(?<=[a-z])([A-Z])", "_$1").ToLower();
            m_d_panels[gpt] = CreateHidden(prf_name);
        }

        m_go_loading = CreateHidden("panel_loading");
        // PopupDlgMgr finds its children in Awake, which runs here, before the dialog is hidden.
        CreateHidden("popup_dlg");
    }

    GameObject CreateHidden(string prf_name)
    {
        return SingleTon<GameObjectPoolMgr>.inst.Create(prf_name, Vector3.zero, Quaternion.identity, transform, false);
    }

    #region Panel
    /// <summary>
    /// Only that panel is shown.
    /// </summary>
    public void GotoPanel(GAME_PANEL_TYPE gpt)
    {
        HideAllPanels();
        m_d_panels[gpt].SetActive(true);
    }

    /// <summary>
    /// Shown over the current panel.
    /// </summary>
    public void PushPanel(GAME_PANEL_TYPE gpt)
    {
        m_d_panels[gpt].SetActive(true);
    }

    public bool IsPanelShown(GAME_PANEL_TYPE gpt)
    {
        return m_d_panels[gpt].activeSelf;
    }

    public void HideAllPanels()
    {
        foreach (GameObject go_panel in m_d_panels.Values)
        {
            go_panel.SetActive(false);
        }
    }

    public void SetStorePanelFirstTab(STORE_PANEL_TAB spt)
    {
        m_d_panels[GAME_PANEL_TYPE.Store].GetComponent<StorePanel>().SetFirstTab(spt);
    }

    /// <summary>
    /// Shows the item panel's tab view tbv_&lt;tab&gt; and hides its other ones.
    /// </summary>
    public void SetItemPanelFirstTab(ITEM_PANEL_TAB ipt)
    {
        foreach (ITEM_PANEL_TAB tab in Enum.GetValues(typeof(ITEM_PANEL_TAB)))
        {
            m_d_panels[GAME_PANEL_TYPE.Item].FindRecursively("tbv_" + tab).SetActive(tab == ipt);
        }
    }

    public void UpdateActionRewardType(ActionRewardType art)
    {
        m_d_panels[GAME_PANEL_TYPE.ActionReward].GetComponent<ActionRewardPanel>().m_action_reward_type = art;
        SetPanelLabel(GAME_PANEL_TYPE.ActionReward, "lbl_msg", SingleTon<LocaleMgr>.inst.Get(art.ToString()));
    }
    #endregion

    #region Loading Screen
    /// <summary>
    /// cb runs at the end of the frame, once the screen is up.
    /// </summary>
    public void ShowModalLoadingScreen(Action cb)
    {
        m_go_loading.SetActive(true);
        StartCoroutine(CoCallAtEndOfFrame(cb));
    }

    IEnumerator CoCallAtEndOfFrame(Action cb)
    {
        yield return new WaitForEndOfFrame();
        cb();
    }

    public void HideModalLoadingScreen(Action cb)
    {
        m_go_loading.SetActive(false);
        if (cb != null)
        {
            cb();
        }
    }
    #endregion

    #region Stage Battle HUD
    void SetPanelLabel(GAME_PANEL_TYPE gpt, string lbl_name, string text)
    {
        m_d_panels[gpt].FindRecursively(lbl_name).GetComponent<UILabel>().text = text;
    }

    public void SetRewardGold(int n_gold)
    {
        SetPanelLabel(GAME_PANEL_TYPE.StageBattle, "lbl_reward_gold", n_gold.ToString());
    }

    public void SetStageNum(int n_stage_num)
    {
        SetPanelLabel(GAME_PANEL_TYPE.StageBattle, "lbl_stage_num", n_stage_num.ToString());
    }

    public void UpdatePauseGameBtn(bool b_active)
    {
        m_d_panels[GAME_PANEL_TYPE.StageBattle].FindRecursively("btn_pause").SetActive(b_active);
    }

    /// <summary>
    /// The item bar slot slot_&lt;item id in lower case&gt; of the stage battle panel, or null.
    /// </summary>
    GameObject GetItemBarSlot(ITEM_ID item_id)
    {
        return m_d_panels[GAME_PANEL_TYPE.StageBattle].FindRecursively("slot_" + item_id.ToString().ToLower());
    }

    public void UpdateItemCnt(ITEM_ID item_id, int n_cnt)
    {
        GameObject go_slot = GetItemBarSlot(item_id);
        if (go_slot != null)
        {
            go_slot.FindRecursively("lbl_count").GetComponent<UILabel>().text = n_cnt.ToString();
        }
    }

    /// <summary>
    /// Vector3.zero where the bar has no slot for the item.
    /// </summary>
    public Vector3 GetItemBarPosition(ITEM_ID item_id)
    {
        GameObject go_slot = GetItemBarSlot(item_id);
        return go_slot != null ? go_slot.transform.position : Vector3.zero;
    }

    public void UpdateAndNoticeReward(ITEM_ID item_id, int n_value)
    {
        UpdateItemCnt(item_id, SingleTon<GlobalApp>.inst.AddOwnClassItemValue(item_id, n_value, true));
    }
    #endregion
    #endregion
}
