using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Colliders that damage player should have assigned this script
/// </summary>
[DisallowMultipleComponent]
public class HarmPlayer : MonoBehaviour
{
	/// <summary>
	/// Number of healt points to took
	/// </summary>
	public int damage = 1;

	/// <summary>
	/// List of trigger colliders
	/// </summary>
	private List<Collider2D> triggers = new List<Collider2D>();


	/// <summary>
	/// Called before first frame
	/// </summary>
	void Start()
	{
		//finding trigger colliders
		foreach (Collider2D col in gameObject.GetComponents<Collider2D>())
		{
			// Only trigger colliders are toggled with the component, and non-trigger colliders
			// stay active.
			if (col.isTrigger)
			{
				triggers.Add(col);
			}
		}
	}


	void OnTriggerEnter2D(Collider2D other)
	{
		//harming player on contact
		if (other.tag == "Player")
		{
			// The first PlayerScript in the scene is harmed, not a component on the collider
			// itself.
			FindObjectOfType<PlayerScript>().HarmPlayer(damage);
		}
	}


	/// <summary>
	/// Called when object with this script enanbles
	/// </summary>
	void OnEnable()
	{
		//enabling all trigger colliders
		foreach (Collider2D col in triggers)
		{
			// The list is filled in Start, so an OnEnable before Start finds it empty.
			col.enabled = true;
		}
	}


	/// <summary>
	/// Called when object with this script is desabled
	/// </summary>
	void OnDisable()
	{
		//Disabling all trigger colliders
		foreach (Collider2D col in triggers)
		{
			col.enabled = false;
		}
	}
}
