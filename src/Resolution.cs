/*
 * Stores the main orthographic camera's half-width and half-height in world units, using
 * orthographic size and screen aspect.
 */
using UnityEngine;

public class Resolution : MonoBehaviour
{
    public static Vector2 screenInWorldPoint;

    private void Awake()
    {
        float height = Camera.main.orthographicSize;
        float width = height * Screen.width / Screen.height;
        screenInWorldPoint = new Vector2(width, height);
    }
}
