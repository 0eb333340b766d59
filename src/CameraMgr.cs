using System;
using UnityEngine;

/// <summary>
/// The main camera (it carries the title animation) and the GUI camera. The main camera either
/// stands at a map's pt_camera or follows a target with the offsets of a follow preset.
/// </summary>
public class CameraMgr : SingleTon<CameraMgr>
{
    private const string TITLE_ANIMATION = "ani_camera_title";
    private const string DEFAULT_FOLLOW_PRESET = "default";

    #region Data Member
    public GameObject m_main_camera;
    public GameObject m_gui_camera;

    private Transform m_tf_target;
    private CameraFollowPresetDataRow m_preset;
    private float m_f_shake_ideal;
    private float m_f_shake_var;
    private float m_f_shake_end_time;
    private Vector3 m_v_shake = Vector3.zero;
    #endregion


    #region Function
    void Awake()
    {
        m_main_camera = new GameObject("main_camera");
        m_main_camera.transform.parent = transform;
        m_main_camera.AddComponent<Camera>();
        m_main_camera.AddComponent<Animation>();

        m_gui_camera = new GameObject("gui_camera");
        m_gui_camera.transform.parent = transform;
        m_gui_camera.AddComponent<Camera>();

        SetMainCameraFollowPreset(DEFAULT_FOLLOW_PRESET, null);
    }

    /// <summary>
    /// Follows tf_target with the default preset; with no target, stands at the map's pt_camera.
    /// </summary>
    public void SetMainCamera(MapMgr.MAP_TYPE mtype, Transform tf_target)
    {
        Transform tf_cam = m_main_camera.transform;
        m_tf_target = tf_target;
        // The camera is set anew, so the last frame's shake is not taken off it.
        m_v_shake = Vector3.zero;

        if (tf_target == null)
        {
            Transform tf_pt = SingleTon<MapMgr>.inst.GetMap(mtype).transform.FindChild("pt_camera");
            tf_cam.position = tf_pt.position;
            tf_cam.rotation = tf_pt.rotation;
            return;
        }

        SetMainCameraFollowPreset(DEFAULT_FOLLOW_PRESET, null);
        tf_cam.position = GetFollowPosition();
        tf_cam.rotation = GetFollowRotation();
    }

    /// <summary>
    /// The camera_follow_preset_table row of that name; speed and damping smooth the follow.
    /// </summary>
    public void SetMainCameraFollowPreset(string preset_name, Action act_on_set)
    {
        CameraFollowPresetDataTable cfpdt = SingleTon<DbMgr>.inst.gameObject.GetComponent<CameraFollowPresetDataTable>();
        m_preset = cfpdt.items.Find(x => x.preset_name == preset_name);

        if (act_on_set != null)
        {
            act_on_set();
        }
    }

    Vector3 GetFollowPosition()
    {
        return m_tf_target.position + new Vector3(m_preset.n_pos_offset_x, m_preset.n_pos_offset_y, m_preset.n_pos_offset_z);
    }

    Quaternion GetFollowRotation()
    {
        return Quaternion.Euler(m_preset.n_rot_offset_x, m_preset.n_rot_offset_y, m_preset.n_rot_offset_z);
    }

    void LateUpdate()
    {
        Transform tf_cam = m_main_camera.transform;
        tf_cam.position -= m_v_shake;

        if (m_tf_target != null)
        {
            tf_cam.position = Vector3.Lerp(tf_cam.position, GetFollowPosition(), m_preset.n_follow_speed * Time.deltaTime);
            tf_cam.rotation = Quaternion.Slerp(tf_cam.rotation, GetFollowRotation(), m_preset.n_rotate_damping * Time.deltaTime);
        }

        m_v_shake = Vector3.zero;
        if (Time.time < m_f_shake_end_time)
        {
            float f = m_f_shake_ideal + UnityEngine.Random.Range(-m_f_shake_var, m_f_shake_var);
            m_v_shake = new Vector3(UnityEngine.Random.Range(-f, f), UnityEngine.Random.Range(-f, f), 0f);
        }
        tf_cam.position += m_v_shake;
    }

    /// <summary>
    /// Shakes the main camera by f_ideal, give or take f_var, for f_duration seconds.
    /// </summary>
    public void ShakeCamera(float f_ideal, float f_var, float f_duration)
    {
        m_f_shake_ideal = f_ideal;
        m_f_shake_var = f_var;
        m_f_shake_end_time = Time.time + f_duration;
    }

    public bool IsInsideMainCameraFrustum(Vector3 v_pos)
    {
        Vector3 v = m_main_camera.camera.WorldToViewportPoint(v_pos);
        return v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
    }

    public void OperateTitleAnimation(bool b_play)
    {
        if (b_play)
        {
            m_main_camera.animation.Play(TITLE_ANIMATION);
        }
        else
        {
            m_main_camera.animation.Stop();
        }
    }
    #endregion
}
