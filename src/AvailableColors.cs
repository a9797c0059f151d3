/*
 * Lists a car's paint choices; a colour marked locked reports itself unavailable through
 * IsAvailable.
 */
using System;
using UnityEngine;

public class AvailableColors : MonoBehaviour {
    [Serializable]
    public class ColorState {
        public Color color = Color.white;
        public bool locked;

        public bool IsAvailable() {
            return !locked;
        }
    }

    public ColorState[] colors = new ColorState[0];
}
