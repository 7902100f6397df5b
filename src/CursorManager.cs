/*
 * Loads three cursor textures from Resources once in Start and shares them through static fields,
 * so any script can switch the cursor with the static setters without a reference to this
 * component.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public static Texture2D defaultCursor, lookCursor, useCursor;
    public static Vector2 hotSpotDefault = new Vector2(0, 0);
    public static Vector2 hotSpotLook = new Vector2(6, 5);
    public static Vector2 hotSpotUse = new Vector2(9, 0);
    void Start()
    {
        defaultCursor = Resources.Load("Sprites/Cursors/Default") as Texture2D;
        lookCursor = Resources.Load("Sprites/Cursors/Look") as Texture2D;
        useCursor = Resources.Load("Sprites/Cursors/Use") as Texture2D;

        Cursor.SetCursor(defaultCursor, hotSpotDefault, CursorMode.Auto);
    }

    public static void setDefault()
    {
        Cursor.SetCursor(defaultCursor, hotSpotDefault, CursorMode.Auto);
    }
    
    public static void setLook()
    {
        // Look and use cursors force software rendering, while the default cursor lets the
        // platform choose through Auto.
        Cursor.SetCursor(lookCursor, hotSpotLook, CursorMode.ForceSoftware);
    }
    
    public static void setUse()
    {
        Cursor.SetCursor(useCursor, hotSpotUse, CursorMode.ForceSoftware);
    }
}
