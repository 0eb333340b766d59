/*
 * Loads and frees assets from the project's Resources folder through a pool component on the
 * "Pool" child. Asset paths are relative to "ExportedAssets/", and the loader and unloader are
 * passed to the pool as lambdas.
 */
using System;
using UnityEngine;

public class ResourcesAssetMgr : SingleTon<ResourcesAssetMgr> {
	UnityObjectPoolMgr m_uopm;

	void Awake() {
		DontDestroyOnLoad(gameObject);
		
		m_uopm = transform.FindChild("Pool").GetComponent<UnityObjectPoolMgr>();
	}

	/// <summary>
	/// On any exception this logs and returns null, so callers must check the result.
	/// </summary>
	public UnityEngine.Object Get(string asset_path) {
		UnityEngine.Object retval = null;
		try {
			retval = m_uopm.Get(asset_path, (x) => {return Resources.Load("ExportedAssets/" + x);} );
		} catch (NullReferenceException e) {
			Debug.LogError("Asset not loaded : " + asset_path + " : " + e.ToString());
		} catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		
		return retval;
	}
	
	public void Del(string asset_path) {
		m_uopm.Del(asset_path, (x) => {
			Resources.UnloadAsset(x);
		} );
	}

	public void ClearAll() {
		m_uopm.ClearAll();
	}
}
