using UnityEngine;

public class StageResultPanel : PanelBase {
	public void OnBtnHome() {
		// The run's reward is paid, then back to the lobby, which zeroes the reward and sees the
		// stage as the state it came from.
		SingleTon<GlobalApp>.inst.AddOwnClassItemValue(ITEM_ID.Wealth_Gold, SingleTon<GlobalApp>.inst.m_n_cur_reward_gold);
		SingleTon<GameStateMgr>.inst.BackwardState(true);
	}
}
