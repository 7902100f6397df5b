using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One lightning bolt of the blink, made of a pool of line segments that are its children. A bolt
/// is laid as a jagged line fully opaque and fades a step each frame until it is complete.
/// </summary>
public class LightningBolt : MonoBehaviour
{
    [Tooltip("Jak moc se blesk klikatí")]
    public float jaggedness = 0.3f;
    [Tooltip("O kolik blesk zeslábne za snímek")]
    public float fadeOutRate = 0.05f;

    private List<SpriteRenderer> segments = new List<SpriteRenderer>();
    private int activeSegments;
    private float alpha;
    private Color color;

    /// <summary>
    /// The bolt has faded out; its segments can be put away.
    /// </summary>
    public bool IsComplete
    {
        get
        {
            return alpha <= 0f;
        }
    }

    /// <summary>
    /// Makes the pool of segments as inactive child objects.
    /// </summary>
    public void Initialize(int maxSegments)
    {
        for (int i = 0; i < maxSegments; i++)
        {
            GameObject segment = new GameObject("Segment");
            segment.transform.parent = transform;
            segments.Add(segment.AddComponent<SpriteRenderer>());
            segment.SetActive(false);
        }
    }

    /// <summary>
    /// Lays the segments from source to dest, each joint pushed aside at random, fully opaque.
    /// </summary>
    public void ActivateBolt(Vector2 source, Vector2 dest, Color color, float thickness)
    {
        this.color = color;
        alpha = 1f;
        activeSegments = segments.Count;

        Vector2 step = (dest - source) * (1f / activeSegments);
        Vector2 normal = new Vector2(-step.y, step.x) * (1f / Mathf.Max(step.magnitude, 0.0001f));
        Vector2 start = source;
        for (int i = 0; i < activeSegments; i++)
        {
            // The last joint lands exactly on the destination.
            Vector2 end = source + step * (i + 1);
            if (i < activeSegments - 1)
            {
                end = end + normal * Random.Range(-jaggedness, jaggedness);
            }

            Vector2 direction = end - start;
            Transform segment = segments[i].transform;
            segment.gameObject.SetActive(true);
            segment.position = new Vector3((start.x + end.x) / 2, (start.y + end.y) / 2, transform.position.z);
            segment.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg));
            segment.localScale = new Vector3(direction.magnitude, 0.05f * thickness, 1);
            start = end;
        }
        Draw();
    }

    /// <summary>
    /// Fades the bolt one step; called once a frame.
    /// </summary>
    public void UpdateBolt()
    {
        alpha = Mathf.Max(alpha - fadeOutRate, 0f);
    }

    /// <summary>
    /// Shows the laid segments with the current alpha.
    /// </summary>
    public void Draw()
    {
        for (int i = 0; i < activeSegments; i++)
        {
            segments[i].color = new Color(color.r, color.g, color.b, alpha);
        }
    }

    public void DeactivateSegments()
    {
        foreach (SpriteRenderer segment in segments)
        {
            segment.gameObject.SetActive(false);
        }
        activeSegments = 0;
    }
}
