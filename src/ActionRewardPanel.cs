using UnityEngine;

public class ActionRewardPanel : PanelBase {
	public void OnBtnCancel() {
		SingleTon<GuiMgr>.inst.GotoPanel(GuiMgr.GAME_PANEL_TYPE.LobbyHome);
	}
}
