using UnityEngine;

public class StageResultPanel : PanelBase {
	public void OnBtnHome() {
		// Back to the lobby, which then sees the stage as the state it came from.
		SingleTon<GameStateMgr>.inst.BackwardState(true);
	}
}
