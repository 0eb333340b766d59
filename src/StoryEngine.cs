/*
 * Plays a scripted scene as a list of rows from DbMgr, filtered by content type. Open resets the
 * engine and collects the matching rows in table order. Each PlayNext call then runs rows through
 * a dispatch table built in Awake until it has run a SPEECH row, whose bubble button calls
 * PlayNext again. Characters it creates and bubbles it shows are tracked in m_l_chars and
 * m_l_speechs and released by CloseResources, routed by m_map_type to the story-map or field-map
 * character manager. When the rows run out, resources are released and the completion callback
 * runs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class StoryEngine : MonoBehaviour
{
    #region Data Member
    /// <summary>
    /// Separates the numbers inside one argument, as in a position written 1,0,2.
    /// </summary>
    private const char SEP = ',';
    /// <summary>
    /// One handler per direct type; PlayNext indexes it directly, so a row whose type has no entry
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<STORY_DIRECT_TYPE, Action<StoryElement>> m_d_funcs;

    public MapMgr.MAP_TYPE m_map_type;
    private int m_n_idx;
    public STORY_CONTENT_TYPE m_content_type;
    public List<GameObject> m_l_chars = new List<GameObject>();
    public List<GameObject> m_l_speechs = new List<GameObject>();
    private Action m_act_on_complete;
    
    /// <summary>
    /// A copy of one story table row: the action, the kind of actor that performs it, the actor's
    /// prefab name, and up to three text arguments whose meaning depends on direct_type.
    /// </summary>
    public struct StoryElement
    {
        public STORY_DIRECT_TYPE direct_type;
        public STORY_ACTOR_TYPE actor_type;
        public string actor_prf_name;
        public string arg1;
        public string arg2;
        public string arg3;
    };
    private List<StoryElement> l_stories = new List<StoryElement>();
    #endregion


    void Awake()
    {
        if (m_d_funcs == null) {
            m_d_funcs = new Dictionary<STORY_DIRECT_TYPE, Action<StoryElement>>();
            m_d_funcs[STORY_DIRECT_TYPE.SPEECH]         = _ProcessStoryElementSpeech;
            m_d_funcs[STORY_DIRECT_TYPE.ANIMATION]      = _ProcessStoryElementAnimation;
            m_d_funcs[STORY_DIRECT_TYPE.EFFECT]         = _ProcessStoryElementEffect;
            m_d_funcs[STORY_DIRECT_TYPE.SOUND_BGM]      = _ProcessStoryElementSoundBgm;
            m_d_funcs[STORY_DIRECT_TYPE.SOUND_EFX]      = _ProcessStoryElementSoundEfx;
            m_d_funcs[STORY_DIRECT_TYPE.CAMERA_SHAKE]   = _ProcessStoryElementCameraShake;
            m_d_funcs[STORY_DIRECT_TYPE.APPEAR_CHAR]    = _ProcessStoryElementAppearCharacter;
            m_d_funcs[STORY_DIRECT_TYPE.DISAPPEAR_CHAR] = _ProcessStoryElementDisappearCharacter;
        }
    }

    public void Open(string str_content_type, MapMgr.MAP_TYPE mtype, Action act_on_complete = null)
    {
        // An unknown name becomes NONE with a logged warning, so only rows marked NONE, if any,
        // get loaded.
        STORY_CONTENT_TYPE ct = ParseStoryContentType(str_content_type);
        Open(ct, mtype, act_on_complete);
    }

    public void Open(STORY_CONTENT_TYPE content_type, MapMgr.MAP_TYPE mtype, Action act_on_complete = null)
    {
        // Starting with Close releases the previous scene's characters and bubbles while
        // m_map_type still holds the old map.
        Close();
        
        m_content_type = content_type;
        m_map_type = mtype;
        m_act_on_complete = act_on_complete;
        
        int n_story_data_cnt = SingleTon<DbMgr>.inst.GetStoryDataCnt();
        // Rows are kept in table order, so that order is the play order.
        for (int i = 0; i < n_story_data_cnt; i++) {
            StoryDataRow sdr = SingleTon<DbMgr>.inst.GetStoryDataRow(i);
            if (sdr.content_type == content_type) {
                var se = new StoryElement();
                se.direct_type = sdr.direct_type;
                se.actor_type = sdr.actor_type;
                se.actor_prf_name = sdr.actor_prf_name;
                se.arg1 = sdr.arg1;
                se.arg2 = sdr.arg2;
                se.arg3 = sdr.arg3;

                l_stories.Add(se);
            }
        }
    }

    public void Close()
    {
        // Resources first: DestroyCharacter needs the map type.
        CloseResources();
        m_map_type = MapMgr.MAP_TYPE.NONE;
        m_n_idx = 0;
        l_stories.Clear();
        m_act_on_complete = null;
    }

    public void CloseResources()
    {
        foreach (GameObject go_char in m_l_chars) {
            DestroyCharacter(go_char);
        }
        m_l_chars.Clear();
        DestroySpeechs();
    }

    /// <summary>
    /// Rows stay loaded after the last PlayNext, so calling this and then PlayNext replays the
    /// scene, and characters released at the end are created again by their appear rows.
    /// </summary>
    public void Rewind()
    {
        m_n_idx = 0;
    }

    // GuiBtnSpeech 에서 할당.
    public void PlayNext()
    {
        // Reaching here after the last row releases characters and bubbles and runs the callback,
        // but it keeps the rows and the index, so a further call repeats this end step.
        if (m_n_idx >= l_stories.Count) {
            CloseResources();
            if (m_act_on_complete != null) {
                m_act_on_complete.Invoke();
            }
            return; // 대본이 종료됨.
        }
        
        // Non-speech rows run back to back in the same call, and the loop stops right after a
        // SPEECH row, leaving the index on the following row. For example, with rows BGM, APPEAR,
        // SPEECH, ANIMATION, the first call runs three rows, the second runs only the animation,
        // and a third ends the scene.
        while(m_n_idx < l_stories.Count)
        {
            StoryElement se = l_stories[m_n_idx++];
            var act_func = m_d_funcs[se.direct_type];
            act_func(se);
            if (se.direct_type == STORY_DIRECT_TYPE.SPEECH) {
                break;
            }
        }
    }
    #region Story Element
    /// <summary>
    /// Fills the label, shows its parent object and restarts the typewriter so the text types in
    /// from the start.
    /// </summary>
    void AppearLabel(UILabel lbl, string msg)
    {
        lbl.text = msg;
        GameObject go_speech = lbl.transform.parent.gameObject;
        go_speech.SetActive(true);
        TypewriterEffect te = lbl.gameObject.GetComponent<TypewriterEffect>();
        te.ResetToBeginning();
    }

    void DisappearLabel(UILabel lbl)
    {
        GameObject go_speech = lbl.transform.parent.gameObject;
        go_speech.SetActive(false);
    }
    
    void _ProcessStoryElementSoundBgm(StoryElement se)
    {
        SingleTon<SoundMgr>.inst.PlayBgm(se.arg1, 0.0f);
    }
    
    void _ProcessStoryElementSoundEfx(StoryElement se)
    {
        SingleTon<SoundMgr>.inst.PlaySound(se.arg1, 0.0f);
    }
    
    void _ProcessStoryElementCameraShake(StoryElement se)
    {
        // arg1 holds two numbers separated by SEP and arg2 holds the duration; for example, arg1
        // 0.3,0.1 and arg2 0.5 shake with 0.3 and 0.1 for 0.5 seconds.
        string[] split_items = se.arg1.Split(StoryEngine.SEP);
        float f_ideal = float.Parse(split_items[0]);
        float f_var = float.Parse(split_items[1]);
        float f_dur = float.Parse(se.arg2);
        SingleTon<CameraMgr>.inst.ShakeCamera(f_ideal, f_var, f_dur);
    }
    
    Vector3 _ParseVector3(string str_word)
    {
        // Needs at least three items: 1,0,2 gives (1,0,2), fewer items throw
        // IndexOutOfRangeException, and extra items are ignored.
        string[] split_items = str_word.Split(StoryEngine.SEP);
        float x = float.Parse(split_items[0]);
        float y = float.Parse(split_items[1]);
        float z = float.Parse(split_items[2]);
        return new Vector3(x, y, z);
    }

    void _ProcessStoryElementAppearCharacter(StoryElement se)
    {
        GameObject go_appear = null;
        // An actor already present is reused and its position arguments are ignored; only a
        // missing one is created from the arg1 position and arg2 rotation. Actor types other than
        // MONSTER and PLAYER change nothing.
        if (se.actor_type == STORY_ACTOR_TYPE.MONSTER) {
            go_appear = GetChar(se.actor_prf_name);
            if (go_appear == null) {
                Vector3 v3_pos = _ParseVector3(se.arg1);
                Vector3 v3_rot = _ParseVector3(se.arg2);
                go_appear = CreateChar(se.actor_prf_name, v3_pos, v3_rot);
            }
        } else if (se.actor_type == STORY_ACTOR_TYPE.PLAYER) {
            // A missing player is created only on the story map; on the field map CreateChar
            // returns null and nothing appears.
            go_appear = GetChar(CHAR_ROLE.Player);
            if (go_appear == null) {
                Vector3 v3_pos = _ParseVector3(se.arg1);
                Vector3 v3_rot = _ParseVector3(se.arg2);
                go_appear = CreateChar(CHAR_ROLE.Player, v3_pos, v3_rot);
            }
        }

        // A reused actor may have been deactivated by a disappear row.
        if (go_appear != null)
            go_appear.SetActive(true);
    }

    void _ProcessStoryElementDisappearCharacter(StoryElement se)
    {
        GameObject go_disappear = null;
        if (se.actor_type == STORY_ACTOR_TYPE.MONSTER) {
            go_disappear = GetChar(se.actor_prf_name);
            if (go_disappear != null)
                go_disappear.SetActive(false);
        } else if (se.actor_type == STORY_ACTOR_TYPE.PLAYER) {
            go_disappear = GetChar(CHAR_ROLE.Player);
            if (go_disappear != null)
                go_disappear.SetActive(false);
        }

        // The vanish effect is parented to the hero map and placed at the actor's local position,
        // whichever map type is active.
        if (go_disappear != null) {
            SingleTon<EffectMgr>.inst.PlayEffect("eff_spawn_light", go_disappear.transform.localPosition, SingleTon<MapMgr>.inst.m_hero_map.transform, true);
            SingleTon<SoundMgr>.inst.PlaySound3DAtVector("snd_efx_Judgment_of_origin", go_disappear.transform.position, 0.0f);
        }
    }

    void _ProcessStoryElementSpeech(StoryElement se)
    {
        // Clears the previous bubble even when the speaker is missing, so a row with an absent
        // actor only removes the old text.
        DestroySpeechs();
        GameObject go_char = GetChar(se);
        if (go_char == null) {
            return;
        }

        // arg1 is a locale key, and the new bubble's button runs PlayNext for the next row.
        CreateSpeech(go_char, SingleTon<LocaleMgr>.inst.Get(se.arg1));
        SingleTon<CameraMgr>.inst.SetMainCamera(m_map_type, go_char.transform);
        // The camera follows the speaker with the story_closeup preset after being retargeted.
        SingleTon<CameraMgr>.inst.SetMainCameraFollowPreset("story_closeup", null);
    }

    void _ProcessStoryElementAnimation(StoryElement se)
    {
        GameObject go_char = GetChar(se);
        if (go_char == null) {
            return;
        }

        // Enum.Parse throws ArgumentException when arg1 does not name an ANIM_TYPE member.
        ANIM_TYPE atype = (ANIM_TYPE)Enum.Parse(typeof(ANIM_TYPE), se.arg1);
        DoAnimate(go_char, atype);
    }

    void _ProcessStoryElementEffect(StoryElement se)
    {
        GameObject go_char = GetChar(se);
        if (go_char == null) {
            return;
        }
        
        // arg1 is the effect prefab name, played at the character's origin as its child.
        SingleTon<EffectMgr>.inst.PlayEffect(se.arg1, Vector3.zero, go_char.transform, true);
    }
    #endregion

    #region Character
    void DestroyCharacter(GameObject go_char)
    {
        // Map types other than StoryMap and FieldMap destroy nothing here.
        if (m_map_type == MapMgr.MAP_TYPE.StoryMap) {
            SingleTon<InfoCharacterMgr>.inst.DestroyCharacter(go_char);
        } else if (m_map_type == MapMgr.MAP_TYPE.FieldMap) {
            SingleTon<FieldCharacterMgr>.inst.DestroyCharacter(go_char);
        }
    }

    /// <summary>
    /// Adds the new actor to m_l_chars so CloseResources can release it, and plays a spawn light
    /// and sound on it. On other map types it creates nothing and returns null.
    /// </summary>
    GameObject CreateChar(string prf_name, Vector3 v3_pos, Vector3 v3_rot)
    {
        GameObject go_char = null;
        if (m_map_type == MapMgr.MAP_TYPE.StoryMap) {
            go_char = SingleTon<InfoCharacterMgr>.inst.CreatCharacterOnStory(prf_name, v3_pos, v3_rot, CHAR_ROLE.None);
        } else if (m_map_type == MapMgr.MAP_TYPE.FieldMap) {
            Quaternion q_rot = Quaternion.identity;
            q_rot.eulerAngles = v3_rot;
            go_char = SingleTon<FieldCharacterMgr>.inst.CreateCharacter(0, 1, v3_pos, q_rot, CHAR_ROLE.None, prf_name);
        }

        if (go_char != null) {
            m_l_chars.Add(go_char);
            
            SingleTon<EffectMgr>.inst.PlayEffect("eff_spawn_light", Vector3.zero, go_char.transform, true);
            SingleTon<SoundMgr>.inst.PlaySound3DAtTransform("snd_efx_Judgment_of_origin", go_char.transform, 0f);
        }

        return go_char;
    }

    /// <summary>
    /// Only the player on the story map is supported; every other role or map returns null.
    /// </summary>
    GameObject CreateChar(CHAR_ROLE cr, Vector3 v3_pos, Vector3 v3_rot)
    {
        GameObject go_char = null;
        if (cr == CHAR_ROLE.Player && m_map_type == MapMgr.MAP_TYPE.StoryMap) {
            go_char = SingleTon<InfoCharacterMgr>.inst.CreatePlayerOnStory(v3_pos, v3_rot);
        }

        if (go_char != null) {
            m_l_chars.Add(go_char);

            SingleTon<EffectMgr>.inst.PlayEffect("eff_spawn_light", Vector3.zero, go_char.transform, true);
            SingleTon<SoundMgr>.inst.PlaySound3DAtTransform("snd_efx_Judgment_of_origin", go_char.transform, 0f);
        }

        return go_char;
    }

    /// <summary>
    /// Maps the actor type to a lookup: MONSTER by prefab name, PLAYER and BOSS by role. Any other
    /// type yields null, so the callers skip its row.
    /// </summary>
    GameObject GetChar(StoryElement se)
    {
        GameObject go_char = null;
        if (se.actor_type == STORY_ACTOR_TYPE.MONSTER) {
            go_char = GetChar(se.actor_prf_name);
        } else if (se.actor_type == STORY_ACTOR_TYPE.PLAYER) {
            go_char = GetChar(CHAR_ROLE.Player);
        } else if (se.actor_type == STORY_ACTOR_TYPE.BOSS) {
            go_char = GetChar(CHAR_ROLE.Boss);
        }
        return go_char;
    }

    GameObject GetChar(string prf_name)
    {
        GameObject go_char = null;
        if (m_map_type == MapMgr.MAP_TYPE.StoryMap) {
            go_char = SingleTon<InfoCharacterMgr>.inst.GetCharacter(prf_name);
        } else if (m_map_type == MapMgr.MAP_TYPE.FieldMap) {
            go_char = SingleTon<FieldCharacterMgr>.inst.GetCharacter(prf_name);
        }
        
        return go_char;
    }

    GameObject GetChar(CHAR_ROLE cr)
    {
        GameObject go_char = null;
        if (m_map_type == MapMgr.MAP_TYPE.StoryMap) {
            go_char = SingleTon<InfoCharacterMgr>.inst.GetCharacter(cr);
        } else if (m_map_type == MapMgr.MAP_TYPE.FieldMap) {
            go_char = SingleTon<FieldCharacterMgr>.inst.GetCharacter(cr);
        }

        return go_char;
    }
    #endregion
    #region Speech
    GameObject CreateSpeech(GameObject go_char, string str_content)
    {
        // The bubble goes under the GUI root, and its scale is reset to one after parenting.
        GameObject go_speech = SingleTon<GameObjectPoolMgr>.inst.Create("hud_char_speech", Vector3.zero, Quaternion.identity, SingleTon<GuiMgr>.inst.transform, true);
        go_speech.transform.localScale = Vector3.one;

        Transform tf_btn_speech = go_speech.transform.FindChild("btn_char_speech");
        Transform tf_lbl_speech = go_speech.transform.FindRecursively("lbl_speech");

        UILabel lbl_speech = tf_lbl_speech.gameObject.GetComponent<UILabel>();
        lbl_speech.text = str_content;

        UIButton btn_speech = tf_btn_speech.gameObject.GetComponent<UIButton>();
        EventDelegate ok = new EventDelegate(PlayNext);
        // Cleared first so a click runs only PlayNext; the true argument makes the delegate
        // one-shot, removed after it fires once.
        btn_speech.onClick.Clear();
        EventDelegate.Add(btn_speech.onClick, ok, true);

        UIFollowTarget uift = go_speech.GetComponent<UIFollowTarget>();
        // The bubble tracks the speaker's tag_hud_char_info child.
        uift.target = go_char.transform.FindChild("tag_hud_char_info");

        // Tracked so the next speech row or CloseResources returns it to the pool.
        m_l_speechs.Add(go_speech);

        return go_speech;
    }

    void DestroySpeechs()
    {
        foreach (GameObject go_speech in m_l_speechs) {
            SingleTon<GameObjectPoolMgr>.inst.Destroy(go_speech, 0.0f);
        }

        m_l_speechs.Clear();
    }
    #endregion
    #region Animation
    void DoAnimate(GameObject go_char, ANIM_TYPE atype)
    {
        CharacterPrefabData cpf = go_char.GetComponent<CharacterPrefabData>();

        // Cross-fades into the animation once over 0.25 seconds.
        cpf.AnimateCrossFadeOnce(atype, 0.25f);
    }
    #endregion

    STORY_CONTENT_TYPE ParseStoryContentType(string str_content_type)
    {
        STORY_CONTENT_TYPE sct = STORY_CONTENT_TYPE.NONE;
        try {
            sct = (STORY_CONTENT_TYPE)Enum.Parse(typeof(STORY_CONTENT_TYPE), str_content_type);
        } catch (Exception ex) {
            sct = STORY_CONTENT_TYPE.NONE;
            Debug.LogWarning(ex.ToString());
        }
        
        return sct;
    }
}
