using UnityEngine;

/// <summary>
/// Story ending panel whose home button steps the game state back.
/// </summary>
public class StoryEndPanel : PanelBase {
	public void OnBtnHome() {
		SingleTon<GameStateMgr>.inst.BackwardState(true);
	}
}
