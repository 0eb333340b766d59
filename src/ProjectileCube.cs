/*
 * A projectile pushed by one physics force of direction times m_f_speed.
 */
using UnityEngine;


public class ProjectileCube : ProjectileBase
{
    #region Function
    public override void Launch(Vector3 v)
    {
        OnLaunch();
        this.gameObject.rigidbody.AddForce(v * m_f_speed);
    }
    #endregion
}
