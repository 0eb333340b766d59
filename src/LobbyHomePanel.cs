using UnityEngine;

public class LobbyHomePanel : PanelBase {
	public void OnBtnStart() {
		SingleTon<GuiMgr>.inst.ShowModalLoadingScreen(() => {
			SingleTon<GameStateMgr>.inst.ForwardState(GAME_STATE_TYPE.StageState, true);
		});
	}
}
