/*
 * Passes any entering Rigidbody2D's vertical velocity times mass over 40 to the parent's
 * Water.Splash, e.g. -10 and 2 give -0.5.
 */
using UnityEngine;

public class WaterDetector : MonoBehaviour
{
    // Započítání rychlosti pádu do vody
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Rigidbody2D>() != null)
        {
            transform.parent.GetComponent<Water>().Splash(transform.position.x, other.GetComponent<Rigidbody2D>().velocity.y * other.GetComponent<Rigidbody2D>().mass / 40);
        }
    }
}
