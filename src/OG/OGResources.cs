using UnityEngine;

namespace OG {
    public static class OGResources {
        public static class Cars {
            /// <summary>The car prefabs under Resources "Cars"; PlayerInfo.CurrentCarIndex indexes them.</summary>
            public static GameObject[] GetAll() {
                return Resources.LoadAll<GameObject>("Cars");
            }
        }
    }
}
