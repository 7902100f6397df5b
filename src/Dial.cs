/*
 * Shows a ring of shape buttons around the player, lets the mouse turn the ring so one button sits
 * on top, and applies that button's shape when the dial is released. Dial spawns the buttons in
 * Start and records them in the static dialButtons list and selected field. DialButton reads those
 * to find its own index and first icon, and PlayerScript reads them for its number keys. Each
 * DialButton turns itself off at the end of its Start; Dial's coroutine waits for that,
 * reactivates the buttons, enables button 0 and hides the dial until it is shown again. While
 * shown, the top button is hovered, and on release SelectNew applies it through AbilityLinker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skript zajišťující ovládání ciferníku.
///
/// V tomto souboru jsou kromě samotné třídy ciferníku třídy jeho ovládacích tlačítek.
///
/// Useful webpages:
///   http://gamedev.stackexchange.com/questions/43120/how-to-wait-for-two-asynchronous-functions-without-using-join
/// </summary>

public class Dial : MonoBehaviour {

    [Tooltip("Tlačítko ciferníku, které se má vložit rovnoměrně v kruhu")]
    public GameObject dialButtonPrefab;
    /// <summary>
    /// The button count: EvenCircle spaces the buttons 360/numObjects degrees apart, and
    /// GetEnabledButtons sizes its array from it.
    /// </summary>
    [Tooltip("Počet tlačítek ciferníku")]
    public static readonly int numObjects = 4;
    /// <summary>
    /// Static so DialButton and PlayerScript reach the buttons without a Dial reference; list order
    /// is the index used for icons, abilities and GetEnabledButtons.
    /// </summary>
    public static List<GameObject> dialButtons = new List<GameObject>();
    public static GameObject selected;

    [Tooltip("Základní sprite pro tlačítko ciferníku"), Space(10)]
    public Sprite emptySprite;
    [Tooltip("Sprite pro tlačítko ciferníku, k jehož výběru má dojít")]
    public Sprite hoverSprite;
    [Tooltip("Sprite pro tlačítko ciferníku obsahující momentálně zvolenou podobu")]
    public Sprite selectedSprite;

    // Private Reference
    private SpriteRenderer currentSelectedRenderer;
    /// <summary>
    /// Button currently drawn as hovered; it equals currentSelectedRenderer when the top button is
    /// the selected one, so MouseHighlight knows which look to restore.
    /// </summary>
    private SpriteRenderer currentHoverRenderer;
    private AbilityLinker abilityLinker;
    private float radius = 3f;
    private Vector3 maxScale = Vector3.one;

    /// <summary>
    /// Set once every button has run its own Start and button 0 is enabled; GetEnabledButtons logs
    /// an error before then.
    /// </summary>
    public bool hasStarted;




    /// <summary>
    /// Static fields outlive a scene load, so they are reset before Start refills them; otherwise
    /// the list would keep the buttons of an earlier dial and the indices would shift.
    /// </summary>
    private void Awake()
    {
        selected = null;
        dialButtons.Clear();
    }


    private void Start () {

        // Looked up on the hierarchy root, where DialButton also looks, and added there if
        // missing.
        abilityLinker = gameObject.transform.root.gameObject.GetComponent<AbilityLinker>();
        if (abilityLinker == null)
        {
            abilityLinker = gameObject.transform.root.gameObject.AddComponent<AbilityLinker>();
        }
        gameObject.transform.position = new Vector3(gameObject.transform.parent.position.x, gameObject.transform.parent.position.y, -5);

        // The radius is a quarter of the shorter visible side in world units, since
        // orthographicSize is half the view height: size 5 at 1920×1080 gives 2.5, and at
        // 1080×1920 it gives 5 × 1080 / 1920 / 2 ≈ 1.41.
        if (Screen.height < Screen.width) {
            radius = Camera.main.orthographicSize/2;
        }
        else
        {
            radius = (Camera.main.orthographicSize * Screen.width / Screen.height) / 2;
        }

        Vector3 center = gameObject.transform.position;
        for (int i = 0; i < numObjects; i++)
        {
            Vector3 pos = EvenCircle(center, radius, i);
            GameObject button = Instantiate(dialButtonPrefab, pos, Quaternion.identity);
            button.transform.localScale = maxScale;
            // Parenting after Instantiate lets the buttons rotate with the dial in MouseHighlight.
            button.transform.parent = gameObject.transform;

            // The button enters the list in the same frame it is instantiated, before its own
            // Start runs, so DialButton.Start can find its index there.
            dialButtons.Add(button);
        }
        
        // Button 0 is selected before any button's Start runs, so DialButton.Start gives it the
        // selected icon.
        selected = dialButtons[0];
        currentSelectedRenderer = currentHoverRenderer = selected.GetComponent<SpriteRenderer>();
        currentSelectedRenderer.sprite = selectedSprite;

        StartCoroutine(WaitForButtonsToStart());
    }





    /// <summary>
    /// Each DialButton deactivates itself at the end of its Start, so a button that is still active
    /// has not started yet. The scan waits 0.3 s and starts over at any active button, and finishes
    /// only when it reaches the last button with all earlier ones inactive. The buttons are
    /// reactivated only after each has loaded the icons and materials that EnableButton and
    /// ChangeIcon use.
    /// </summary>
    private IEnumerator WaitForButtonsToStart()
    {
        // Wait until the buttons are started, then let them start
        bool ready = false;
        while (!ready)
        {
            foreach (GameObject button in dialButtons)
            {
                if (button.activeSelf == true)
                {
                    yield return new WaitForSeconds(0.3f);
                    break;
                }

                if (dialButtons.IndexOf(button) == dialButtons.Count - 1)
                    ready = true;
            }
        }

        // Activate the buttons
        foreach (GameObject button in dialButtons)
        {
            button.SetActive(true);
        }


        // Unlocks shape 0 with its enabled material. After that the dial hides itself, and the
        // buttons, as its children, disappear with it while staying active themselves.
        EnableButton(0);
        hasStarted = true;

        // Zhasni for now
        gameObject.SetActive(false);
    }






    /// <summary>
    /// Runs only while PlayerScript has shown the dial with Q; releasing Q or the left mouse button
    /// ends the choice.
    /// </summary>
    private void Update()
    {
        gameObject.transform.position = new Vector3(gameObject.transform.parent.position.x, gameObject.transform.parent.position.y, -5);
        MouseHighlight();

        if (Input.GetKeyUp("q") || Input.GetMouseButtonUp(0))
            EndDial();
    }






    /// <summary>
    /// Places button i clockwise from the top. With 4 buttons the integer angle 360/4*i gives 0,
    /// 90, 180 and 270 degrees, so button 0 lands at (0, r), 1 at (r, 0), 2 at (0, −r) and 3 at
    /// (−r, 0) from center.
    /// </summary>
    Vector3 EvenCircle(Vector3 center, float radius, int iteration = 0)
    {
        float angle = 360/numObjects*iteration;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }






    /// <summary>
    /// Restyles the current top button first and then turns the ring, so the choice reflects the
    /// rotation set on the previous frame.
    /// </summary>
    void MouseHighlight()
    {

        GameObject best = GetHighest(dialButtons);
        // The selected button is on top: the old hover button is cleared and the selected one is
        // drawn as selected. If the hover button already was the selected one, it is cleared and
        // set back within this call.
        if (best == Dial.selected)
        {
            currentHoverRenderer.sprite = emptySprite;
            currentHoverRenderer.gameObject.GetComponent<DialButton>().ChangeIcon(0);
            currentHoverRenderer = currentSelectedRenderer;
            currentHoverRenderer.sprite = selectedSprite;
            currentHoverRenderer.gameObject.GetComponent<DialButton>().ChangeIcon(2);
        }
        else
        {
            // Another button is on top: the previous hover button gets back its own look, selected
            // or empty, and the top one gets the hover look. This repeats every frame even when
            // the top button has not changed.
            if (currentHoverRenderer == currentSelectedRenderer)
            {
                currentHoverRenderer.sprite = selectedSprite;
                currentHoverRenderer.gameObject.GetComponent<DialButton>().ChangeIcon(2);
            }
            else
            {
                currentHoverRenderer.sprite = emptySprite;
                currentHoverRenderer.gameObject.GetComponent<DialButton>().ChangeIcon(0);
            }
            currentHoverRenderer = best.GetComponent<SpriteRenderer>();
            currentHoverRenderer.sprite = hoverSprite;
            currentHoverRenderer.gameObject.GetComponent<DialButton>().ChangeIcon(1);

        }
        
        Vector3 mousePosition = Input.mousePosition;


        mousePosition.z = 5.23f; //The distance between the camera and object
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // Offset of the mouse from the dial centre in screen pixels; only x and y feed the angle.
        mousePosition.x = mousePosition.x - screenPosition.x;
        mousePosition.y = mousePosition.y - screenPosition.y;

        // Angle of the mouse clockwise from straight up, as the buttons are laid out; rotating by
        // it brings the button pointing at the mouse to the top of the ring.
        float angle = Mathf.Atan2(mousePosition.x, mousePosition.y) * Mathf.Rad2Deg;
        // Example: with the mouse straight to the right, Atan2(1, 0) is 90, a counter-clockwise
        // quarter turn about z that carries button 1 from (r, 0) to the top.
        gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }






    /// <summary>
    /// Returns the button with the greatest world y, which is the top of the rotated ring. Ties
    /// keep the earlier entry because the comparison is strict, and objects[0] is read
    /// unconditionally, so the list must not be empty.
    /// </summary>
    GameObject GetHighest(List<GameObject> objects)
    {
        GameObject highest = objects[0];
        float heights = objects[0].transform.position.y;

        for (int i = 1; i < objects.Count; i++)
        {
            if (objects[i].transform.position.y > heights)
            {
                heights = objects[i].transform.position.y;
                highest = objects[i];
            }
        }

        return highest;
    }






    /// <summary>
    /// The old button gets the empty sprite and icon, the new one the selected sprite and icon, and
    /// then its shape is applied. It does not check isShapeEnabled; EndDial does that before
    /// calling.
    /// </summary>
    public void SelectNew(GameObject newSelected)
    {
        currentSelectedRenderer.sprite = emptySprite;

        var dialButton = selected.GetComponent<DialButton>();
        dialButton.ChangeIcon(0);

        selected = newSelected;
        currentSelectedRenderer = newSelected.GetComponent<SpriteRenderer>();
        currentSelectedRenderer.sprite = selectedSprite;
        dialButton = newSelected.GetComponent<DialButton>();
        dialButton.ChangeIcon(2);
        dialButton.ActivateThisShape();
    }







    public void EndDial()
    {
        GameObject highest = GetHighest(dialButtons);
        // Releasing over the selected button or over a shape not yet enabled keeps the current
        // selection; the dial hides either way.
        if (highest != selected && highest.GetComponent<DialButton>().isShapeEnabled())
        {
            SelectNew(highest);
        }
        gameObject.SetActive(false);
    }






    /// <summary>
    /// With an index outside 0..Count−1, including the default −1, the first button not yet enabled
    /// is enabled whatever enable says, and it is selected if asked. If all are enabled, only a
    /// warning is logged. Example: with buttons 0 and 1 enabled, EnableButton() enables button 2. A
    /// valid index sets that button to enable, and alsoSelectIt selects it for either value.
    /// </summary>
    public void EnableButton(int index = -1, bool alsoSelectIt = false, bool enable = true)
    {
        // Pokud je hodnota mimo interval, vezmi dosavadní index tlačítka.
        if (index < 0 || index >= dialButtons.Count)
        {
            foreach (GameObject button in dialButtons)
            {
                if (!button.GetComponent<DialButton>().isShapeEnabled())
                {
                    button.GetComponent<DialButton>().EnableThisButton(true);
                    if (alsoSelectIt)
                        SelectNew(button);
                    return;
                }
            }
            if (index < 0 || index >= dialButtons.Count)
            {
                Debug.LogWarning("This new shape orb is redundant - all shapes have already been unlocked.");
                return;
            }
        }
        else
        {
            dialButtons[index].GetComponent<DialButton>().EnableThisButton(enable);
            if (alsoSelectIt)
                SelectNew(dialButtons[index]);
        }
    }






    /// <summary>
    /// One flag per slot in dialButtons order, and slots without a button stay false. Example: only
    /// shape 0 unlocked gives {true, false, false, false}. Before hasStarted the error is logged
    /// but the array is still built.
    /// </summary>
    public bool[] GetEnabledButtons()
    {
        if (!hasStarted)
        {
            Debug.LogError("Dial hasn't been properly initialized yet.");
        }

        bool[] enabled = new bool[numObjects];

        foreach (GameObject button in dialButtons)
        {
            if (button.GetComponent<DialButton>().isShapeEnabled())
            {
                enabled[dialButtons.IndexOf(button)] = true;
            }
        }

        return enabled;
    }
}







/// <summary>
/// Class that takes care of the Dial buttons.
/// It's holding its variables for a single button and doing the
/// tasks that choose to dad Dial's group of button.
/// </summary>
public class DialButton : MonoBehaviour
{
    /// <summary>
    /// False for every button, button 0 included, until Dial.EnableButton calls
    /// EnableThisButton(true).
    /// </summary>
    bool shapeEnabled = false;
    /// <summary>
    /// Position in Dial.dialButtons; it picks the icon sprites and the ability set in
    /// ActivateThisShape.
    /// </summary>
    private int index;
    private Vector3 localPosition;

    private SpriteRenderer srenderer;
    private SpriteRenderer iconRenderer;
    private float size = 0.13f;

    private Sprite emptyIcon;
    private Sprite hoverIcon;
    private Sprite selectedIcon;

    AbilityLinker abilityLinker;

    Material enabledMaterial;
    Material disabledMaterial;





    /// <summary>
    /// Runs after Dial.Start has listed and parented this button, so the local position and index
    /// found here stay fixed.
    /// </summary>
    void Start()
    {
        // Get current local position
        localPosition = gameObject.transform.localPosition;

        // Instantiate other class instances
        abilityLinker = gameObject.transform.root.gameObject.GetComponent<AbilityLinker>();
        if (abilityLinker == null)
        {
            abilityLinker = gameObject.transform.root.gameObject.AddComponent<AbilityLinker>();
        }
        iconRenderer = gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();

        foreach (GameObject go in Dial.dialButtons)
        {
            if (go == gameObject)
            {
                index = Dial.dialButtons.IndexOf(go);
                break;
            }
        }

        // Looks for sprites named Icon<index>_empty, _hover and _selected and stops once all three
        // are found. A missing one stays null, and ChangeIcon then leaves the icon unchanged for
        // that state.
        var icons = Resources.LoadAll<Sprite>("Sprites/Characters/Dial/Dial");
        foreach (var icon in icons)
        {
            if (icon.name == "Icon" + index + "_empty")
            {
                emptyIcon = icon;
            }
            else if (icon.name == "Icon" + index + "_hover")
            {
                hoverIcon = icon;
            }
            else if (icon.name == "Icon" + index + "_selected")
            {
                selectedIcon = icon;
            }
            if (emptyIcon && hoverIcon && selectedIcon)
            {
                break;
            }
        }

        if (Dial.selected == gameObject)
        {
            ChangeIcon(2);
        }
        else
        {
            ChangeIcon(0);
        }

        // Get renderer for further modifications
        srenderer = GetComponent<SpriteRenderer>();
        // Both renderers later share this copy of the icon's original material, as they also share
        // disabledMaterial.
        enabledMaterial = new Material(iconRenderer.material);
        disabledMaterial = new Material(Shader.Find("Sprites/GrayScale"));

        // Onacim podobu nezpristupnenych
        if (index != 0)
        {
            // Only button 0 keeps its original look; the rest start greyed to match shapeEnabled
            // being false.
            srenderer.material = disabledMaterial;
            iconRenderer.material = disabledMaterial;
        }

        // Turn off the button until the Dial sets them on again.
        gameObject.SetActive(false);
    }


    void SetGrayscale(float amount)
    {
        disabledMaterial.SetFloat("_EffectAmount", amount);
    }







    /// <summary>
    /// 0 = empty, 1 = hover, 2 = selected
    /// </summary>
    public void ChangeIcon(int iconType)
    {
        Sprite newSprite;

        switch (iconType)
        {
            case 0:
                newSprite = emptyIcon;
                break;
            case 1:
                newSprite = hoverIcon;
                break;
            case 2:
                newSprite = selectedIcon;
                break;
            default:
                Debug.LogError("ChangeIcon function argument must be 0, 1, or 2.");
                return;
        }
        if (newSprite == null)
        {
            return;
        }

        iconRenderer.sprite = newSprite;
    }







    /// <summary>
    /// Index 0 to 3 picks the base, speed, big or small ability set on the root's AbilityLinker,
    /// and other indices only warn.
    /// </summary>
    public void ActivateThisShape()
    {
        if (gameObject.transform.root.tag != "Player")
        {
            Debug.LogWarning("This method assumes Player is the root element of dial buttons and won't behave correctly otherwise.");
        }

        switch (index)
        {
            case 0:
                abilityLinker.setBaseCharacterAbilities();
                break;

            case 1:
                abilityLinker.setSpeedCharacterAbilities();
                break;

            case 2:
                abilityLinker.setBigCharacterAbilities();
                break;

            case 3:
                abilityLinker.setSmallCharacterAbilities();
                break;
            default:
                Debug.LogWarning("No script for <color=blue>Dial_button " + index + "</color> was defined.");
                break;
        }
    }






    /// <summary>
    /// Every button comes from the same prefab and shares its name, so overlapping buttons shrink
    /// each other by size on every axis on each call until they stop touching.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        if (name == other.gameObject.name)
        {
            gameObject.transform.localScale -= new Vector3(size, size, size);
            other.gameObject.transform.localScale -= new Vector3(size, size, size);
        }
    }






    public void EnableThisButton(bool enable)
    {
        shapeEnabled = enable;
        if (enable)
        {
            srenderer.material = enabledMaterial;
            iconRenderer.material = enabledMaterial;
        }
        else
        {
            srenderer.material = disabledMaterial;
            iconRenderer.material = disabledMaterial;
        }
    }






    public bool isShapeEnabled()
    {
        return shapeEnabled;
    }






    /// <summary>
    /// Restores the slot recorded in Start, so only the dial's rotation moves the button. It also
    /// resets the icon's world rotation, so the icon stays upright as the ring turns.
    /// </summary>
    private void LateUpdate()
    {
        gameObject.transform.localPosition = localPosition;
        iconRenderer.gameObject.transform.rotation = Quaternion.identity;
    }
}
