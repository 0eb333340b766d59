/*
 * Creates and removes skill emitters through the object pool, spawning them at the origin with no
 * rotation under the given parent.
 */
using UnityEngine;

public class SkillMgr : SingleTon<SkillMgr> {

	public GameObject CreateSkillEmitter (string str_name, Transform t_parent)
	{
		return GameObjectPoolMgr.inst.Spawn(str_name, Vector3.zero, Quaternion.identity, t_parent, true );
	}

	public void DestroySkillEmitter (GameObject go_skill)
	{
        GameObjectPoolMgr.inst.Despawn(go_skill, 0f);
	}


}
