/*
 * Offers the player an item in return for watching a rewarded video ad. Each time the panel is
 * enabled it slides in, picks a reward item and amount, and shows them. Playing the video
 * registers the reward handler and then returns to the lobby. The reward uses the item and value
 * picked when the panel was enabled.
 */
using UnityEngine;

public class VideoAdPanel : PanelBase {

	public UILabel m_lbl_msg;
	public UITexture m_tex_stripe;
	public GameObject m_grp_buttons;
	public UISprite m_spr_item_icon;
	public UILabel m_lbl_item_value;

	public ITEM_ID m_item_id;
	public int m_item_value;
	
	void OnEnable() {
		StartBeginDirect();
		UpdateItem();
		UpdateMsg();
	}

	void StartBeginDirect() {
		transform.localPosition = Vector3.zero;
		// Restores full scale before ScaleFrom, so a second showing doesn't start from a scale
		// left by the last one.
		m_grp_buttons.transform.localScale = Vector3.one;
		m_tex_stripe.width = Screen.width;
		iTween.MoveFrom(
			gameObject,
			iTween.Hash(
				"time", 0.3f,
				"easeType", iTween.EaseType.easeOutQuad,
				"islocal", true,
				"position", new Vector3(-Screen.width, 0.0f, 0.0f)
			)
		); 
		// The 0.3s delay matches the slide time, so the buttons pop in after the panel arrives.
		iTween.ScaleFrom(
			m_grp_buttons,
			iTween.Hash(
				"delay", 0.3f,
				"time", 0.1f,
				"easeType", iTween.EaseType.spring,
				"scale", Vector3.zero
			)
		);
		SoundMgr.inst.PlaySound("snd_efx_button_appear", 0.3f); 
	}
	
	void UpdateItem() {
		// The second roll is made only when the first one fails, and diamond is the fallback when
		// both fail.
		if (DbMgr.inst.GetProbOfPercent(90)) {
			m_item_id = ITEM_ID.Wealth_Gold;
			m_item_value = DbMgr.inst.GetVideoPlayRewardItemValue(m_item_id);
		} else if (DbMgr.inst.GetProbOfPercent(95)) {
			m_item_id = ITEM_ID.Wealth_Bluestar;
			m_item_value = DbMgr.inst.GetVideoPlayRewardItemValue(m_item_id);
		} else {
			m_item_id = ITEM_ID.Wealth_Diamond;
			m_item_value = DbMgr.inst.GetVideoPlayRewardItemValue(m_item_id);
		}

		// For example, Wealth_Gold gives the sprite "icon_item_wealth_gold".
		m_spr_item_icon.spriteName = "icon_item_" + m_item_id.ToString().ToLower();
		// For example, 12345 is shown as "12,345".
		m_lbl_item_value.text = m_item_value.ToString("#,##0");
	}

	void UpdateMsg() {
		m_lbl_msg.text = LocaleMgr.inst.Get("GREAT_CHANCE");
	}
	
	public void OnRewardedVideoAd() {
		GuiMgr.inst.UpdateAndNoticeReward(m_item_id, m_item_value);
	}

	public void OnFinishedVideoAd() {		
	}

	public void OnBtnPlayVideo() {
		// Handlers are registered before the ad is shown, so the reward callback is in place when
		// the ad reports back.
		UnityAdsMgr.inst.RegisterHandler(OnRewardedVideoAd, OnFinishedVideoAd);
		UnityAdsMgr.inst.ShowRewardedVideoAd();

		GuiMgr.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
	}
	
	public void OnBtnCancel() {
		GuiMgr.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
	}
}
