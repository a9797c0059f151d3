// Stand-in for the Unity engine (headless, no renderer): UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase {
        /// <summary>
        /// Keeps only listeners added in code; Unity also stores inspector-set persistent calls.
        /// </summary>
        internal readonly List<Delegate> listeners = new List<Delegate>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}
