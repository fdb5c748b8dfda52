using UnityEngine;

public static class GameInput
{
    public static Vector2 direction;
    public static bool doubleTap;
}
