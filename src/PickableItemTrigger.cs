/*
 * Passes a contact from a living player character to the parent's OnPickUp.
 */
using UnityEngine;

public class PickableItemTrigger : MonoBehaviour
{

	void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.IsPlayerAliveCharacter())
        {
            return;
        }

        transform.parent.SendMessage("OnPickUp", other.gameObject);
    }
}
