using UnityEngine;

/// <summary>
/// A ripple that spreads over the screen from screenViewportPosition for a short time and then
/// removes itself. It draws a fading ring texture through OnGUI.
/// </summary>
public class RippleEffect : MonoBehaviour
{
    /// <summary>
    /// Viewport point the ripple starts from: (0,0) bottom left, (1,1) top right.
    /// </summary>
    public Vector2 screenViewportPosition;
    public float duration = 1.5f;

    private float timer;
    private Texture2D ringTexture;

    void Start()
    {
        ringTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        ringTexture.name = "Ripple";
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= duration)
        {
            Destroy(this);
        }
    }

    void OnGUI()
    {
        // The ring grows to the screen height and fades as it spreads; GUI y runs downwards.
        float progress = Mathf.Clamp01(timer / duration);
        float radius = progress * Screen.height;
        float x = screenViewportPosition.x * Screen.width;
        float y = (1 - screenViewportPosition.y) * Screen.height;

        Color previous = GUI.color;
        GUI.color = new Color(1, 1, 1, 1 - progress);
        GUI.DrawTexture(new Rect(x - radius, y - radius, 2 * radius, 2 * radius), ringTexture);
        GUI.color = previous;
    }
}
