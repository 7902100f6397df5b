using UnityEngine;

/// <summary>
/// Make smoke appear when text appears and disappear when text disappears.
/// </summary>
public class TextSmoke : MonoBehaviour
{
    [Tooltip("Doprovodný efekt textu")]
    public GameObject textEffect;
    private bool appear;

    /// <summary>
    /// Check if there's a sprite renderer attached. If not, create one.
    /// </summary>
    void Start()
    {
        // Adds a SpriteRenderer only when none is present, so at most one is added.
        if (gameObject.GetComponent<SpriteRenderer>() == null)
        {
            gameObject.AddComponent<SpriteRenderer>();
        }
    }
}
