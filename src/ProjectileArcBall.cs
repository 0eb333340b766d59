/*
 * A projectile pushed by one physics force along the direction plus m_v_offset, scaled by
 * m_f_speed.
 */
using UnityEngine;


public class ProjectileArcBall : ProjectileBase
{
    #region Function
    public override void Launch(Vector3 v)
    {
        OnLaunch();
        this.gameObject.rigidbody.AddForce((v + m_v_offset) * m_f_speed);
    }
    #endregion
}
