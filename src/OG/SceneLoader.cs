/*
 * Loads the scene whose name is the member's text, e.g. "RACE".
 */
using UnityEngine.SceneManagement;

namespace OG {
    public static class SceneLoader {
        public static void LoadScene(OGScene scene) {
            SceneManager.LoadScene(scene.ToString());
        }
    }
}
