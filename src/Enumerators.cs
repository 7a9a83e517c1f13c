/*
 * Names the four screen corners by index, None as -1, and two mob kinds.
 */
using UnityEngine;

public static class Enumerators
{
    public enum Screen_Types
    {
        None = -1,
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3
    }

    public enum Mob_Types
    {
        Cube = 0,
        Sphere = 1
    }
}
