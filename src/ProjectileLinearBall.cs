/*
 * A projectile shifted by m_v_offset at launch, then moved every frame by the stored direction
 * times m_f_speed along its own axes.
 */
using UnityEngine;


public class ProjectileLinearBall : ProjectileBase
{
    #region Data Member
    private Vector3 m_v_direction = Vector3.zero;
    #endregion


    #region Function
    public override void Launch(Vector3 v)
    {
        OnLaunch();
        this.gameObject.transform.localPosition += m_v_offset;
        m_v_direction = v;
    }
    
    void Update()
    {
        // Stays zero until Launch, so the projectile stays still before firing.
        if (m_v_direction == Vector3.zero) {
            return;
        }
        
        this.transform.Translate(m_v_direction * m_f_speed);
    }
    #endregion
}
