using UnityEngine;
using NodeCanvas.StateMachines;

public class FsmMgr : SingleTon<FsmMgr> 
{
    public FSM CreateFsm(Transform t_parent, string str_name)
    {
        // The path is relative to a Resources folder. Resources.Load returns null when nothing is
        // there, so Instantiate would then throw. Each caller gets its own instance.
        string path = "ExportedAssets/" + str_name;
        var go_fsm = Object.Instantiate(Resources.Load<GameObject>(path));
        go_fsm.name = str_name;
        
        var fsm = go_fsm.GetComponent<FSM>();
        fsm.agent = t_parent;
        
        return fsm;
    }

    public void DestroyFsm(GameObject go_fsm)
    {
        SingleTon<GameObjectPoolMgr>.inst.Destroy(go_fsm, 0f);
    }
}
