/*
 * Spins the object on all three axes, speed degrees per second.
 */
using UnityEngine;
 
public class ActRotatorExample : MonoBehaviour {
 
	[Range(1, 100)]
	public float speed = 5.0f;
 
 	void Update () 
	{
 		transform.Rotate(speed * Time.deltaTime, speed * Time.deltaTime, speed * Time.deltaTime);
	}

}
