using UnityEngine;

/// <summary>
/// Gameobject has to have SpriteRenederer component with some sprite loaded, otherwise it will NOT
/// work.
/// </summary>
public class FadeScreen : MonoBehaviour
{
    [Tooltip("Jak moc zatmavit")]
    [Range(0, 100)]
    public int percentage = 100;
    [Tooltip("Rychlost zatmívání obrazovky")]
    [Range(0f, 1f)]
    private float fadeSpeed = 0.1f; // Fading speed.
    /// <summary>
    /// Lower GUI.depth draws on top, so -1000 keeps the fade over other OnGUI layers.
    /// </summary>
    private int drawDepth = -1000; // Depth draw order for GUI.

    /// <summary>
    /// Runs from 0 (clear) to percentage/100 (darkest), e.g. percentage 60 stops at 0.6.
    /// </summary>
    private float alpha; // Transparency
    private bool fadeIn; // Fade into screen
    private bool fadeOut; // Fade out of screen
    private bool fadeOutDone; // Fast fading
    private bool fadeOutAndIn;
    /// <summary>
    /// True while the next fade still needs its starting alpha; cleared once fadeIn or fadeOut has
    /// set it.
    /// </summary>
    private bool setAlpha = true;
    private Texture2D fadeTexture;

    private GUIStyle guiStyle;
    private GUIStyle guiInfoStyle;
    private Font guiFont;

    // Static instance of this class.
    public static FadeScreen fadeScreen;

    /// <summary>
    /// There has to be only instance of FadeScreen class in whole game. This method also
    /// initialize static instance of this class to itself.
    /// </summary>
    void Awake()
    {
        // Destroy the existing instance if there already is one.
        if (fadeScreen != null)
        {
            Destroy(fadeScreen);
        }
        fadeScreen = this;
    }

    /// <summary>
    /// Creates black texture, which will be drawn in each scene and its transparency can be
    /// changed. Setup level nubs font.
    /// </summary>
    private void Start()
    {
        // A 4x4 texture is enough because it is stretched over the whole screen.
        fadeTexture = CreateTexture(4, 4, Color.black);

        if (setAlpha)
        {
            if (fadeIn || fadeOut)
            {
                if (fadeIn)
                {
                    alpha = 1 * (percentage / 100f);
                }
                if (fadeOut)
                {
                    alpha = 0;
                }

                setAlpha = false;
            }
        }

        guiFont = Resources.Load("Fonts/Handwritten/(× cz) GoodDog") as Font;
    }

    /// <summary>
    /// Setups GUI styles for pause text. Checks screen fading flags and handle them correctly
    /// (maybe hardly, I don't know)
    /// </summary>
    void OnGUI()
    {
        // GUI.skin.label is the shared skin style, so these font changes reach every label drawn
        // with the default skin.
        guiStyle = GUI.skin.label;
        guiStyle.font = guiFont;
        // Sizes follow the screen height each frame, e.g. 1080 px gives 154 for the title and 36
        // for the hint.
        guiStyle.fontSize = Screen.height / 7;
        guiStyle.alignment = TextAnchor.MiddleCenter;

        guiInfoStyle = new GUIStyle(guiStyle);
        guiInfoStyle.fontSize = Screen.height / 30;

        // Both flags at once: at the dark end this becomes an out-and-in, otherwise both are
        // cleared and the out-and-in restarts the fade out below.
        if (fadeIn && fadeOut)
        {
            if (Mathf.Approximately(alpha, 1 * (percentage / 100f)))
            {
                fadeOutAndIn = true;
            }
            else
            {
                fadeOutAndIn = true;
                fadeIn = fadeOut = false;
            }
        }

        if (fadeOutAndIn && !fadeOut)
        {
            fadeOut = true;
        }

        // If both flags drop while setAlpha is still false, it is restored so the next fade sets
        // its starting alpha.
        if (!setAlpha && !fadeIn && !fadeOut)
        {
            Debug.LogWarning("Something turns off screen fading before it can properly finish");
            setAlpha = true;
        }

        // Fade in starts at the darkest value and fade out at clear; with both set, fade out wins
        // because it is assigned last.
        if (setAlpha)
        {
            if (fadeIn || fadeOut)
            {
                if (fadeIn)
                {
                    alpha = 1 * (percentage / 100f);
                }
                if (fadeOut)
                {
                    alpha = 0;
                }

                setAlpha = false;
            }
        }

        if (fadeIn || fadeOut)
        {
            Fade();
        }
    }

    private void Fade()
    {
        // Unscaled time keeps fades moving while Time.timeScale is 0; the pause notice below is
        // drawn only while a fade runs.
        float speed = fadeSpeed * Time.unscaledDeltaTime;
        if (fadeIn && !fadeOut)
        {
            // Below half of the maximum the fade in doubles: at speed 0.1 and 100%, 1.0 to 0.5
            // takes 5 s and 0.5 to 0 takes 2.5 s.
            if (alpha < 0.5f * (percentage / 100f))
            {
                speed *= 2;
            }
            alpha -= speed;
            alpha = Mathf.Clamp(alpha, 0f, percentage / 100f);

            if (Mathf.Approximately(alpha, 0))
            {
                Reset();
            }
        }
        else if (fadeOut)
        {
            // Fade out always runs at double rate: 0 to 1.0 at speed 0.1 takes 5 s.
            alpha += speed * 2;
            alpha = Mathf.Clamp(alpha, 0f, percentage / 100f);

            if (Mathf.Approximately(alpha, 1 * (percentage / 100f)))
            {
                // A plain fade out stays at full dark until ended; an instant end drops to clear,
                // and an out-and-in turns into a fade in.
                if (fadeOutDone || fadeOutAndIn)
                {
                    fadeOut = false;
                    setAlpha = true;

                    if (fadeOutDone)
                    {
                        alpha = 0;
                        fadeSpeed = 0.1f;
                    }
                    fadeOutDone = false;

                    if (fadeOutAndIn)
                    {
                        fadeOutAndIn = false;
                        fadeIn = true;
                    }
                }
            }
        }

        if (LevelManager.gamePaused)
        {
            string pauseText = TextManager.textManager.Language == Languages.English ?
                "GAME PAUSED" : "PAUZA HRY";

            string pauseInfoText = TextManager.textManager.Language == Languages.English ?
                "Press Esc to return to main menu or P to unpause" :
                "Stiskni Esc pro návrat do hlavního menu nebo P pro odpauzování";

            GUI.Label(new Rect(0, 0, Screen.width, Screen.height),
                pauseText, guiStyle);

            GUI.Label(new Rect(0, 0, Screen.width, Screen.height + (Screen.height / 6)),
                pauseInfoText, guiInfoStyle);
        }

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        GUI.contentColor = Color.white;
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
    }

    /// <summary>
    /// Creates new monocolor Texture2D according to the specified parameters.
    /// </summary>
    /// <param name="width">Texture width.</param>
    /// <param name="height">Texture height.</param>
    /// <param name="color">Texture color.</param>
    /// <returns>Texture2D with specified parameters.</returns>
    Texture2D CreateTexture(int width, int height, Color32 color)
    {
        Texture2D tmpTexture = new Texture2D(width, height,
            TextureFormat.ARGB32, false);

        Color32[] pixelSet = new Color32[width * height];
        for (int i = 0; i < pixelSet.Length; i++)
        {
            pixelSet[i] = color;
        }
        tmpTexture.SetPixels32(pixelSet);
        tmpTexture.Apply();
        return tmpTexture;
    }

    /// <summary>
    /// Screen fading mode.
    /// </summary>
    public enum FadeMode
    {
        FadeIn,
        FadeOut,
        FadeOutAndIn,

        None
    }

    /// <summary>
    /// Start with fading of a texture to screen.
    /// </summary>
    /// <param name="fadeMode">What fading mode will be used.</param>
    /// <param name="percentage">How dark will th screen get at most?(100% is full black)</param>
    /// <param name="fadeSpeed">How fast will the screen fade.</param>
    public void StartFade(FadeMode fadeMode, int percentage = 100, float fadeSpeed = 0.1f)
    {
        if (fadeMode == FadeMode.None)
        {
            return;
        }

        // Done means alpha sits at 0 or the maximum, so a call mid-fade starts nothing and asks
        // for an instant end instead.
        if (!IsDone())
        {
            Debug.LogWarning("A screen fading is already in the progress.");
            EndFade(true);
            return;
        }

        this.percentage = percentage;
        this.fadeSpeed = fadeSpeed;

        switch (fadeMode)
        {
            case FadeMode.FadeIn:
                fadeIn = true;
                break;
            case FadeMode.FadeOut:
                fadeOut = true;
                break;
            case FadeMode.FadeOutAndIn:
                fadeOut = true;
                fadeOutAndIn = true;
                break;
            case FadeMode.None:
            default:
                break;
        }
    }

    /// <summary>
    /// Stops fading.
    /// </summary>
    /// <param name="instantly">The fade will stop instantly.</param>
    public void EndFade(bool instantly = false)
    {
        if (instantly)
        {
            fadeOutDone = true;
        } else
        {
            // Starts a normal fade in, which StartFade only accepts when no fade is mid-way.
            StartFade(FadeMode.FadeIn);
        }
       
    }

    /// <summary>
    /// Returns drawn depth.
    /// </summary>
    /// <returns>Depth.</returns>
    public int GetFadeDepth()
    {
        return drawDepth;
    }

    /// <summary>
    /// Returns wheter the fading is finished.
    /// </summary>
    /// <returns>True if process is finished.</returns>
    public bool IsDone()
    {
        // Alpha 0 also counts as done, which includes the state before any fade and right after
        // StartFade, before OnGUI moves alpha.
        if (Mathf.Approximately(alpha, 1 * (percentage / 100f)) || 
            Mathf.Approximately(alpha, 0))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reset all parameters of screen fading.
    /// </summary>
    void Reset()
    {
        // Unity also calls Reset in the editor when the component is added or reset.
        percentage = 100;

        alpha = 0;
        fadeSpeed = 0.1f;

        fadeIn = fadeOut = fadeOutDone = false;
        fadeOutAndIn = false;

        setAlpha = true;
    }

    /// <summary>
    /// Enumerator which waits until the fade is done. When the fade is done the method will be
    /// called and fade screen effect will be stateChanged.
    /// 
    /// Useful for preparing room for example.
    /// </summary>
    /// <param name="method">Method to call when screen is all black.</param>
    /// <param name="fadeMode">The mode to use when changing the screen.</param>
    /// <param name="percentage">Optional parameter for fade mode.</param>
    /// <param name="fadeSpeed">Appropriate fade speed. Higher value is a more fast duration of the
    /// fade.</param>
    /// <returns></returns>
    public System.Collections.IEnumerator InvokeWhenDone(System.Action method, 
        FadeMode fadeMode = FadeMode.None, int percentage = 100, float fadeSpeed = 0.1f)
    {
        while (!IsDone())
        {
            yield return null;
        }
        // The method runs before the next fade starts; the default FadeMode.None starts nothing
        // afterwards.
        method();
        StartFade(fadeMode, percentage, fadeSpeed);
    }
}
