using UnityEngine;

public class AlbumnScrollItem : MonoBehaviour {

	public AlbumnCharacterSystem m_acs;
	
	/// <summary>
	/// Uses the first child whose name starts with "cha_" and has an AlbumnCharacterSystem;
	/// otherwise m_acs keeps its inspector value.
	/// </summary>
	void Start() {
		foreach (Transform t in transform) {
			if (t.name.StartsWith("cha_")) {
				AlbumnCharacterSystem tacs = t.gameObject.GetComponent<AlbumnCharacterSystem>();
				if (tacs) {
					m_acs = tacs;
					break;
				}
			}
		}
	}
	
	//to avoid null object exception from anim handler, now I use it
	public void DoCharAnimate(ANIM_TYPE an) {
		// Ignores the call when no character was found.
		if (m_acs) {
			m_acs.DoAnimate(an);
		}
	}

}
