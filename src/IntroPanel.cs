using UnityEngine;

public class IntroPanel : PanelBase {
	public void OnBtnStart() {
		// The prologue plays once; after it the start goes to the lobby.
		GAME_STATE_TYPE gst = SingleTon<GlobalApp>.inst.seenPrologueFirstPlay ? GAME_STATE_TYPE.LobbyState : GAME_STATE_TYPE.StoryBeginState;
		SingleTon<GameStateMgr>.inst.ForwardState(gst, true);
	}
}
