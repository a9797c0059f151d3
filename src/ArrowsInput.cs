using UnityEngine;

/// <summary>
/// Two on-screen arrows, held with the pointer.
/// </summary>
public class ArrowsInput : MonoBehaviour {
    public RectTransform leftArrow;
    public RectTransform rightArrow;
    public float radius = 60;

    /// <summary>-1 while the left arrow is held, 1 for the right one, else 0.</summary>
    public float GetInput() {
        if (!Input.GetMouseButton(0)) {
            return 0;
        }
        if (leftArrow && Vector2.Distance(Input.mousePosition, leftArrow.position) <= radius) {
            return -1;
        }
        if (rightArrow && Vector2.Distance(Input.mousePosition, rightArrow.position) <= radius) {
            return 1;
        }
        return 0;
    }
}
