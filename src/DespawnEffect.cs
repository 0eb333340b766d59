/*
 * Hands a particle effect back to the effect manager when its particles die, or when f_life_time
 * seconds have passed since its first active frame.
 */
using UnityEngine;

public class DespawnEffect : MonoBehaviour
{
    float f_begin_time;
    public float f_life_time = 5.0f;


	void OnEnable ()
	{
		// A pooled effect starts its life time again on each spawn.
		f_begin_time = 0.0f;
	}

	void LateUpdate ()
    {
        // Zero marks a life not yet started; the first LateUpdate stamps the start time.
        if (f_begin_time == 0.0f)
        {
            f_begin_time = Time.time;
        }

        if (!particleSystem.IsAlive())
        {
            SingleTon<EffectMgr>.inst.DestroyEffect(this.gameObject);
        }
        else if (f_begin_time + f_life_time < Time.time)
        {
            SingleTon<EffectMgr>.inst.DestroyEffect(this.gameObject);
        }
    }
}
