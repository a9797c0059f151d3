using UnityEngine;

/// <summary>
/// An on-screen wheel turned by dragging the pointer around its centre; it springs back when let go.
/// </summary>
public class SteeringWheel : MonoBehaviour {
    public float maxAngle = 180;
    public float radius = 100;

    private bool held;
    private float angle;
    private float lastPointerAngle;

    private void Update() {
        Vector2 offset = (Vector2)Input.mousePosition - (Vector2)transform.position;
        float pointerAngle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;

        if (Input.GetMouseButtonDown(0) && Vector2.Distance(Input.mousePosition, transform.position) <= radius) {
            held = true;
        } else if (held && Input.GetMouseButton(0)) {
            // Clockwise is to the right.
            angle = Mathf.Clamp(angle + Mathf.DeltaAngle(pointerAngle, lastPointerAngle), -maxAngle, maxAngle);
        } else {
            held = false;
            angle = 0;
        }
        lastPointerAngle = pointerAngle;
    }

    /// <summary>-1 to 1 while dragged, 0 when let go.</summary>
    public float GetInput() {
        return angle / maxAngle;
    }
}
