/*
 * Holds the held modifier keys in one static set shared by the whole process; pressing a key twice
 * keeps one entry, and releasing a key that is not held does nothing.
 */
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// Keeps which keys are held down.
/// </summary>
public static class KeyPressesUtils
{
    private static readonly HashSet<Key> pressedKeys = new();

    public static bool IsKeyPressed(Key key) => pressedKeys.Contains(key);

    public static void SetKeyPressed(Key key, bool isPressed)
    {
        if (isPressed)
        {
            pressedKeys.Add(key);
        }
        else
        {
            pressedKeys.Remove(key);
        }
    }
}
