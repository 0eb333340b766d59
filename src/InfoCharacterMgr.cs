/*
 * Spawns characters from the pool onto the hero map and records each one's role, so story code can
 * look them up by role or by object name and later despawn them. The lobby player also gets a
 * level HUD spawned under the GUI root, which follows a tag transform on the character through the
 * GUI camera. That HUD is tracked per character and despawned with it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters on the hero map outside battle: the lobby player with its level HUD, and the
/// story's actors.
/// </summary>
public class InfoCharacterMgr : SingleTon<InfoCharacterMgr>
{
    #region Data Member
    /// <summary>
    /// Being in this dictionary marks a character as spawned here; DestroyCharacter ignores any
    /// object that is not in it.
    /// </summary>
    private Dictionary<GameObject, CHAR_ROLE> m_d_chars = new Dictionary<GameObject, CHAR_ROLE>();
    private Dictionary<GameObject, GameObject> m_d_huds = new Dictionary<GameObject, GameObject>();
    #endregion


    #region Function
    string GetPlayerPrfName()
    {
        // The character row with n_id 0 supplies the player prefab. If no such row exists, Find
        // returns null and reading prf_name throws.
        return SingleTon<DbMgr>.inst.gameObject.GetComponent<CharacterDataTable>().items.Find(x => x.n_id == 0).prf_name;
    }

    /// <summary>
    /// Character 0 at hero spawn point 0, with a hud_char_info showing its level above it.
    /// </summary>
    public GameObject CreatePlayerOnLobby(int n_level)
    {
        Transform tf_pt = SingleTon<MapMgr>.inst.GetHeroMapSpawnPoint(0);
        GameObject go_char = Create(GetPlayerPrfName(), tf_pt.localPosition, tf_pt.localRotation, CHAR_ROLE.Player);

        GameObject go_hud = SingleTon<GameObjectPoolMgr>.inst.Spawn("hud_char_info", Vector3.zero, Quaternion.identity, SingleTon<GuiMgr>.inst.transform);
        go_hud.FindRecursively("lbl_level").GetComponent<UILabel>().text = n_level.ToString();
        UIFollowTarget follower = go_hud.GetComponent<UIFollowTarget>();
        // The character prefab needs a child named tag_hud_char_info to anchor the HUD.
        follower.target = go_char.transform.FindChild("tag_hud_char_info");
        follower.uiCamera = SingleTon<CameraMgr>.inst.m_gui_camera.camera;
        m_d_huds[go_char] = go_hud;

        return go_char;
    }

    public GameObject CreatePlayerOnStory(Vector3 v_pos, Vector3 v_rot)
    {
        return Create(GetPlayerPrfName(), v_pos, Quaternion.Euler(v_rot), CHAR_ROLE.Player);
    }

    public GameObject CreatCharacterOnStory(string prf_name, Vector3 v_pos, Vector3 v_rot, CHAR_ROLE role)
    {
        return Create(prf_name, v_pos, Quaternion.Euler(v_rot), role);
    }

    GameObject Create(string prf_name, Vector3 v_pos, Quaternion q_rot, CHAR_ROLE role)
    {
        GameObject go_char = SingleTon<GameObjectPoolMgr>.inst.Spawn(prf_name, v_pos, q_rot, SingleTon<MapMgr>.inst.m_hero_map.transform);
        m_d_chars[go_char] = role;
        return go_char;
    }

    /// <summary>
    /// With its HUD, if it has one.
    /// </summary>
    public void DestroyCharacter(GameObject go_char)
    {
        // m_d_chars is removed from first, so a second call for the same object returns here and
        // nothing is despawned twice.
        if (go_char == null || !m_d_chars.Remove(go_char)) return;

        GameObject go_hud;
        if (m_d_huds.TryGetValue(go_char, out go_hud))
        {
            m_d_huds.Remove(go_char);
            SingleTon<GameObjectPoolMgr>.inst.Despawn(go_hud);
        }
        SingleTon<GameObjectPoolMgr>.inst.Despawn(go_char);
    }

    public GameObject GetCharacter(string prf_name)
    {
        foreach (GameObject go_char in m_d_chars.Keys)
        {
            // Matches on the GameObject name; when several share it, whichever comes first in
            // enumeration is returned.
            if (go_char.name == prf_name) return go_char;
        }
        return null;
    }

    public GameObject GetCharacter(CHAR_ROLE role)
    {
        foreach (KeyValuePair<GameObject, CHAR_ROLE> kv in m_d_chars)
        {
            if (kv.Value == role) return kv.Key;
        }
        return null;
    }
    #endregion
}
