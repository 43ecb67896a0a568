using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Passes a trigger on to the method wired in the inspector; the collider that entered waits in
/// TriggerCollision2D for that method to read.
/// </summary>
public class ColliderMessage : MonoBehaviour
{
	public static Collider2D TriggerCollision2D = null;
	public UnityEvent onTriggerEnter = new UnityEvent ();

	void OnTriggerEnter2D (Collider2D collider)
	{
		TriggerCollision2D = collider;
		onTriggerEnter.Invoke ();
	}
}
