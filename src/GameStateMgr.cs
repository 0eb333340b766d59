using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game states, each on its own child object, and a stack of the states entered.
/// </summary>
public class GameStateMgr : SingleTon<GameStateMgr>
{
    #region Data Member
    private Dictionary<GAME_STATE_TYPE, GameStateBase> m_d_states = new Dictionary<GAME_STATE_TYPE, GameStateBase>();
    private Stack<GAME_STATE_TYPE> m_st_states = new Stack<GAME_STATE_TYPE>();
    #endregion


    #region Data Member Property
    public GAME_STATE_TYPE CurState
    {
        get { return m_st_states.Count > 0 ? m_st_states.Peek() : GAME_STATE_TYPE.NONE; }
    }
    #endregion


    #region Function
    void Awake()
    {
        AddState<IntroState>(GAME_STATE_TYPE.IntroState);
        AddState<LobbyState>(GAME_STATE_TYPE.LobbyState);
        AddState<StageState>(GAME_STATE_TYPE.StageState);
        AddState<StoryBeginState>(GAME_STATE_TYPE.StoryBeginState);
        AddState<StoryEndState>(GAME_STATE_TYPE.StoryEndState);
    }

    void AddState<T>(GAME_STATE_TYPE gst) where T : GameStateBase
    {
        // Each state gets its own object, so the story states and the stage keep their own
        // StoryEngine.
        GameObject go_state = new GameObject(gst.ToString());
        go_state.transform.parent = transform;
        m_d_states[gst] = go_state.AddComponent<T>();
    }

    /// <summary>
    /// Enters gst over the current state. Entering the current state again leaves and re-enters it
    /// without a second stack entry. With b_leave_cur false the state left gets no OnLeave.
    /// </summary>
    public void ForwardState(GAME_STATE_TYPE gst, bool b_leave_cur)
    {
        GAME_STATE_TYPE gst_prev = CurState;
        if (gst_prev != GAME_STATE_TYPE.NONE && b_leave_cur)
        {
            m_d_states[gst_prev].OnLeave(gst);
        }
        if (gst_prev != gst)
        {
            m_st_states.Push(gst);
        }
        m_d_states[gst].OnEnter(gst_prev);
    }

    /// <summary>
    /// Leaves the current state and enters the one below it, which gets the state left as gst_prev.
    /// </summary>
    public void BackwardState(bool b_leave_cur)
    {
        if (m_st_states.Count < 2)
        {
            Debug.LogWarning("There is no state to go back to: " + CurState);
            return;
        }
        GAME_STATE_TYPE gst_left = CurState;
        GAME_STATE_TYPE gst_next = m_st_states.ToArray()[1];
        if (b_leave_cur)
        {
            m_d_states[gst_left].OnLeave(gst_next);
        }
        m_st_states.Pop();
        m_d_states[gst_next].OnEnter(gst_left);
    }

    public void GotoEpilogueState()
    {
        ForwardState(GAME_STATE_TYPE.StoryEndState, true);
    }
    #endregion
}
