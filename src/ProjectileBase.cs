/*
 * Base projectile behaviour: Open binds the firing object, the skill object and the hit callback,
 * and Launch plays the source effect and sound. Any trigger or collision runs ValidateHit. A hit
 * on a living character of the opposite side plays the target effect and sound, runs the callback,
 * then asks ProjectileMgr to despawn the projectile, which calls Close and clears the bound
 * references.
 */
using System;

using UnityEngine;
using UnityEngine.SocialPlatforms;


// Projectile 은 하나의 실체 (물리적 존재, 실체).
// ProjectileMgr 은 이러한 Projectile 의 생성과 발사를 포함한 관리를 한다.
public class ProjectileBase : MonoBehaviour
{
    #region Data Member
    public GameObject m_go_src;
    public GameObject m_go_skill;

    public System.Action<GameObject> m_act_on_hit;
    public float m_f_speed = 1000f;
    public Vector3 m_v_offset = Vector3.zero;

    public string m_src_eff_prf_name = "eff_blue_ring_spark";
    public string m_src_snd_prf_name = "snd_efx_swing";
    public string m_dst_eff_prf_name = "eff_explosion_with_crack";
    public string m_dst_snd_prf_name = "snd_efx_explosion_short_smooth_brighter_kickback";
    #endregion


    #region Function
    public void Open(GameObject go_src, GameObject go_skill, System.Action<GameObject> act_on_hit)
    {
        m_go_src = go_src;
        m_go_skill = go_skill;
        m_act_on_hit = act_on_hit;
    }

    public virtual void Launch(Vector3 v)
    {
        OnLaunch();
    }

    /// <summary>
    /// Needs Open to have run first, because the effect is parented to the source's transform and
    /// the sound plays at its position. An empty prefab name skips that part.
    /// </summary>
    public virtual void OnLaunch()
    {
        if (string.IsNullOrEmpty(m_src_eff_prf_name) == false) {
            SingleTon<EffectMgr>.inst.PlayEffect(m_src_eff_prf_name,
                                                 Vector3.zero,
                                                 m_go_src.transform, true);
        }
        
        if (string.IsNullOrEmpty(m_src_snd_prf_name) == false) {
            SingleTon<SoundMgr>.inst.PlaySound3DAtVector(m_src_snd_prf_name,
                                                     m_go_src.transform.position, 0f);
        }
    }

    public virtual void OnTargetHit(GameObject go_dst)
    {
        // The target's local position is passed with the field map as parent, so the effect is
        // placed relative to that map.
        if (string.IsNullOrEmpty(m_dst_eff_prf_name) == false) {
            SingleTon<EffectMgr>.inst.PlayEffect(m_dst_eff_prf_name,
                                                 go_dst.transform.localPosition,
                                                 SingleTon<MapMgr>.inst.m_field_map.transform,
                                                 true);
        }
        
        if (string.IsNullOrEmpty(m_dst_snd_prf_name) == false) {
            SingleTon<SoundMgr>.inst.PlaySound3DAtVector(m_dst_snd_prf_name,
                                                         go_dst.transform.position, 0f);
        }
    }

    public void Close()
    {
        m_go_src = null;
        m_go_skill = null;
        m_act_on_hit = null;
    }

    // 충돌 처리 체크용: CharacterCapsule 을 사용하여 처리하고자 할 때, 
    private void OnTriggerEnter(Collider other)
    {
        ValidateHit(other.gameObject);
    }

    // 충돌 처리 체크용: CharacterCapsule 을 사용하지 않을 때,
    private void OnCollisionEnter(Collision other)
    {
        ValidateHit(other.gameObject);
    }

    void ValidateHit(GameObject go_dst)
    {
        Debug.Log("!!!!!!!!!!!!!!!, other.name : " + go_dst.name);
        
        // 발사된 투사체가 Field Character 에 맞았을 때,
        if (go_dst.IsCharacterAlive() == false) {
            return;
        }
        
        // Null after Close, so a projectile that already hit or expired ignores any further
        // contacts that still reach it.
        if (m_go_src == null) {
            return;
        }
        
        // 발사체는 Player 또는 Enemy 어느 한 쪽에서 출발하여 다른 한 쪽에 충돌했다는 게 전제.
        FieldCharacterSystem fcs_dst = go_dst.GetComponent<FieldCharacterSystem>();
        FieldCharacterSystem fcs_src = m_go_src.GetComponent<FieldCharacterSystem>();
        // Only hits across sides count; touching a character of the firer's own side, the firer
        // included, leaves the projectile flying.
        if (fcs_dst.charSide != fcs_src.charSide) {
            OnTargetHit(go_dst);
            
            // HIT!!!
            if (m_act_on_hit != null) {
                m_act_on_hit(go_dst);
            }
            
            // Runs last because it closes the projectile, nulling m_act_on_hit and m_go_src used
            // above.
            SingleTon<ProjectileMgr>.inst.DestroyProjectile(this.gameObject);
        }
    }
    #endregion
}
