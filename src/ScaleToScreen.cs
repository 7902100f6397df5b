using UnityEngine;

/// <summary>
/// Sets object size to cover all screen(for background images).
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class ScaleToScreen : MonoBehaviour
{
    // Tooltips.
    [Tooltip("Zachovat poměr výšky a šířky")]
    public bool keepAspectRatio = true;
    [Tooltip("Velikost je třeba udržovat neustále, ne jen na začátku")]
    public bool executeOnUpdate = true;

    /// <summary>
    /// Center gameobject to a screen and resize it to cover the whole screen.
    /// </summary>
    private void Start()
    {
        Center();
        Resize(keepAspectRatio);
    }

    /// <summary>
    /// Resize itselft in each frame to possible change of size of a screen.
    /// </summary>
    private void FixedUpdate()
    {
        // FixedUpdate runs at the physics rate, so the size follows resolution changes even
        // without a change of frame.
        if (executeOnUpdate)
        {
            Resize(keepAspectRatio);
        }
    }

    /// <summary>
    /// Center gameobject to a camera view.
    /// </summary>
    private void Center()
    {
        float depth = gameObject.transform.position.z;
        // Viewport (0.5, 0.5) is the screen centre; z is put back on the next line so the sprite
        // keeps its depth.
        gameObject.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.5f));
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, depth);

        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Resize gameobject to fit camera view.
    /// </summary>
    /// <param name="keepAspect">Whether to keep height and width aspect ratio.</param>
    private void Resize(bool keepAspect = false)
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        transform.localScale = Vector3.one;

        float width = renderer.sprite.bounds.size.x;
        float height = renderer.sprite.bounds.size.y;

        // orthographicSize is half the visible height: size 5 on 1920x1080 gives 10 world units
        // high and 17.78 wide.
        float worldScreenHeight = Camera.main.orthographicSize * 2;
        float worldScreenWidth = (worldScreenHeight / Screen.height) * Screen.width;

        Vector3 xy = Vector3.one;

        if (keepAspect)
        {
            if (worldScreenWidth / width > worldScreenHeight / height)
            {
                xy.x = worldScreenWidth / width;
                xy.y = xy.x;
            }
            else
            {
                xy.y = worldScreenHeight / height;
                xy.x = xy.y;
            }
        }
        else
        {
            // Each axis is stretched on its own, so the sprite exactly matches the view.
            xy.x = worldScreenWidth / width;
            xy.y = worldScreenHeight / height;
        }

        transform.localScale = xy;
    }
}
