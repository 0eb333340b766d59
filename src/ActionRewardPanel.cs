using UnityEngine;

public class ActionRewardPanel : PanelBase {
	/// <summary>
	/// The prompt shown, set by GuiMgr.UpdateActionRewardType.
	/// </summary>
	public ActionRewardType m_action_reward_type;

	/// <summary>
	/// Only the shown prompt's reward flag is set; a type with no case sets none, and both buttons
	/// return to lobby home.
	/// </summary>
	public void OnBtnOk() {
		switch (m_action_reward_type) {
			case ActionRewardType.RateApp:			SingleTon<GlobalApp>.inst.rewardedFirstRate = true;		break;
			case ActionRewardType.FacebookLike:		SingleTon<GlobalApp>.inst.rewardedFacebookLike = true;	break;
			case ActionRewardType.TwitterFollow:	SingleTon<GlobalApp>.inst.rewardedTwitterFollow = true;	break;
		}
		SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
	}

	public void OnBtnCancel() {
		SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
	}
}
