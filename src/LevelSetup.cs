/*
 * Base component for per-scene scripts. It finds the player and its Dial in Awake, offers virtual
 * lifecycle hooks for subclasses, and receives the level's text through SetText.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSetup : MonoBehaviour
{
    protected PlayerScript player;
    protected Dial dial;

    protected Text text;

    public virtual void Awake()
    {
        player = FindObjectOfType<PlayerScript>();
        dial = player.transform.GetComponentInChildren<Dial>();
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnDestroy()
    {

    }

    /// <summary>
    /// Called by LevelSpecifics after this component is added; the text stays null until then.
    /// </summary>
    public void SetText(Text levelText)
    {
        text = levelText;
    }
}
