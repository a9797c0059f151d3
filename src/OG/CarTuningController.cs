using UnityEngine;

namespace OG {
    /// <summary>
    /// Optional parts of a car; each one's state is kept in PlayerPrefs per car model and shown by Apply.
    /// </summary>
    public class CarTuningController : MonoBehaviour {
        public GameObject[] optionalObjects = new GameObject[0];

        public bool hasOptionalObjects {
            get { return optionalObjects.Length > 0; }
        }

        void Start() {
            Apply();
        }

        public void SetOptionalObjectEnabled(int index, bool value) {
            ExtendedPrefs.SetBool(PrefsTag(index), value);
        }

        public void Apply() {
            for (int i = 0; i < optionalObjects.Length; i++) {
                optionalObjects[i].SetActive(ExtendedPrefs.GetBool(PrefsTag(i), false));
            }
        }

        private string PrefsTag(int index) {
            // Copies share their prefab's parts, for example "Sedan_optional_0".
            return string.Format("{0}_optional_{1}", name.Replace("(Clone)", ""), index);
        }
    }
}
