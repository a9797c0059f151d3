/*
 * Loads scenes and feeds keys and mouse clicks, stepping engine time between steps. The assembly
 * attribute runs tests one at a time because the engine, input and scenes are shared statics.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the stand-in engine with the example's scenes, as a player would.</summary>
static class Play {
    /// <summary>
    /// Resetting the engine and rebuilding the scenes first gives each test the same fresh LEVEL_1.
    /// </summary>
    public static GameController3 Level1() {
        Engine.Reset();
        Scenes.Setup();
        return Load<GameController3>("LEVEL_1");
    }

    public static GameController Race() {
        Level1();
        SceneManager.LoadScene("RACE");
        Engine.Frame();
        return Object.FindObjectOfType<GameController>();
    }

    public static T Load<T>(string scene) where T : Object {
        SceneManager.LoadScene(scene);
        // The 0.06 s step lets the new scene's objects start before the first object of type T is
        // looked up.
        Engine.Step(0.06f);
        return Object.FindObjectOfType<T>();
    }

    public static GuiController3 Gui { get { return Object.FindObjectOfType<GuiController3>(); } }

    public static void Hold(KeyCode key, float seconds) {
        Input.SetKey(key, true);
        Engine.Step(seconds);
        Input.SetKey(key, false);
        // The extra 0.04 s lets the release be processed. Tap holds for 0 s, which is a press
        // followed by a release.
        Engine.Step(0.04f);
    }

    public static void Tap(KeyCode key) { Hold(key, 0); }

    /// <summary>A mouse click at a screen point; 512, 383 is the driver door seen from the spawn camera.</summary>
    public static void Mouse(float x, float y) {
        // The button is down for one frame and up for the next, so both a press and a release are
        // seen.
        Input.mousePosition = new Vector3(x, y, 0);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.Frame();
    }

    public static Transform Child(Component parent, string name) {
        // Only direct children are searched, and First throws when no child has the name.
        return Enumerable.Range(0, parent.transform.childCount).Select(parent.transform.GetChild).First(c => c.name == name);
    }
}
