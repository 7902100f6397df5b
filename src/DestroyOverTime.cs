/*
 * Counts lifetime down by frame time, destroying the object once negative.
 */
using UnityEngine;

public class DestroyOverTime : MonoBehaviour
{
    public float lifetime;

	void Update ()
    {
        lifetime -= Time.deltaTime;
        if (lifetime < 0)
        {
            Destroy(gameObject);
        }
	}
}
