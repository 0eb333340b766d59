/*
 * Base component for the game states below. Subclasses override OnEnter and OnLeave, which receive
 * the state being left or the state coming next, and can call RemoveMapChildResources to close the
 * managers tied to the shown map.
 */
using UnityEngine;

public class GameStateBase : MonoBehaviour
{
    public GAME_STATE_TYPE m_state;
    
    public virtual void OnEnter(GAME_STATE_TYPE gst_prev)
    {
    }
    
    public virtual void OnLeave(GAME_STATE_TYPE gst_next)
    {
    }
    
    protected void RemoveMapChildResources()
    {
        SingleTon<FieldCharacterMgr>.inst.Close();
        SingleTon<ItemMgr>.inst.Close();
        SingleTon<EffectMgr>.inst.Close();
        SingleTon<AffectMgr>.inst.Close();
        SingleTon<FlyingItemIconMgr>.inst.Close();
    }
}
