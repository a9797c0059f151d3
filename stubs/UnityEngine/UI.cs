// Stand-in for the Unity engine (headless, no renderer): the UI elements, which hold state and draw nothing.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Button : Behaviour {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }
}
