/*
 * Swaps the mouse cursor for textures loaded by path, caching each texture after its first
 * successful load. A global flag can turn the custom cursor off, and then every SetCursor call
 * does nothing. CheckPlatform always turns it off.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public static class BPCursor {

    private static Dictionary<string, Texture2D> cursorTextures = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Hotspot in pixels from the texture's top-left corner, shared by every custom cursor.
    /// </summary>
    static Vector2 hotSpot = new Vector2(25, 5);
    static bool bCustomCursorEnabled = true;

    public static void CheckPlatform()
    {

    EnableCustomCursor( false);
    }

    public static void EnableCustomCursor(bool value)
    {
        bCustomCursorEnabled = value;
    }

    /// <summary>
    /// A null or empty path restores the system cursor. Any other path is applied once its texture
    /// loads, which may be after this call returns.
    /// </summary>
    public static void SetCursor(string cursorPath = null)
    {
        if( !bCustomCursorEnabled)
        {
            return;
        }

        if (String.IsNullOrEmpty(cursorPath))
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
        else
        {
            LoadCursorTexture(cursorPath,
                delegate (bool loaded)
                {
                    if (loaded)
                    {
                        Cursor.SetCursor(cursorTextures[cursorPath], hotSpot, CursorMode.Auto);
                    }
                }
            );
        }
    }

    /// <summary>
    /// Only successful loads are cached, so a failed path is tried again on the next request. A
    /// cached path reports success immediately.
    /// </summary>
    static void LoadCursorTexture(string cursorDir, Action<bool> onLoaded)
    {
        if (!cursorTextures.ContainsKey(cursorDir))
        {
            ResourceHelper.LoadTexture2D(cursorDir,
                delegate (bool success, Texture2D tex)
                {
                    if (success)
                    {
                        cursorTextures[cursorDir] = tex;
                    }
                    onLoaded?.Invoke(success);
                }
            );
        }
        else
        {
            onLoaded(true);
        }
    }
}
