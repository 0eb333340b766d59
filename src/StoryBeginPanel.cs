/*
 * Story intro panel whose home button steps the game state back.
 */
using UnityEngine;

public class StoryBeginPanel : PanelBase {
	public void OnBtnHome() {
		SingleTon<GameStateMgr>.inst.BackwardState(true); 
	}
}
