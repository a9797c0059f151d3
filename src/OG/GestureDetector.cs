/*
 * Polls the primary mouse button each frame and raises onMouseEvent with DOWN on a press and UP on
 * a release, each with the pointer's screen position. Awake sets the static Instance to the latest
 * woken detector, and listeners subscribe through it.
 */
using UnityEngine;

namespace OG {
    /// <summary>
    /// Reports presses and releases of the primary mouse button, with the pointer's screen position.
    /// </summary>
    public class GestureDetector : MonoBehaviour {
        public enum MouseEvent {
            DOWN, UP
        }

        public delegate void MouseEventDelegate(MouseEvent e, Vector2 position);

        public event MouseEventDelegate onMouseEvent;

        public static GestureDetector Instance { get; private set; }

        void Awake() {
            Instance = this;
        }

        void Update() {
            if (onMouseEvent == null) {
                return;
            }

            if (Input.GetMouseButtonDown(0)) {
                onMouseEvent(MouseEvent.DOWN, Input.mousePosition);
            }

            if (Input.GetMouseButtonUp(0)) {
                onMouseEvent(MouseEvent.UP, Input.mousePosition);
            }
        }
    }
}
