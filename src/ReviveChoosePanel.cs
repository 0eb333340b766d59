/*
 * Its home button pops the current game state, leaving it first.
 */
using UnityEngine;

public class ReviveChoosePanel : PanelBase {
	public void OnBtnHome() {
		SingleTon<GameStateMgr>.inst.BackwardState(true);
	}
}
