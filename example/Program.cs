/*
 * Runs a text-driven session of the game. It builds the scenes, loads LEVEL_1, then reads commands
 * from standard input line by line. Blank lines and lines starting with # are skipped, every other
 * line is echoed and handed to Run. A malformed command prints the usage line instead of the
 * state. After each good command, Show prints the active scene, its visible texts, the open panels
 * under Canvas, the clickable buttons, and where the player is.
 */
using System;
using System.Globalization;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads LEVEL_1, then reads commands from standard input and prints what a
/// player would see after each one.
/// </summary>
public static class Program {
    const string Usage = "commands: hold KEY SECONDS | tap KEY | click BUTTON | mouse X Y | wait SECONDS";

    public static void Main() {
        Scenes.Setup();
        SceneManager.LoadScene("LEVEL_1");
        Engine.Step(0.1f);
        Console.WriteLine(Usage);
        Show();
        string line;
        while ((line = Console.ReadLine()) != null) {
            // RemoveEmptyEntries turns "tap  E" into ["tap", "E"], and a line of spaces into an
            // empty array, which is skipped.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // The filter catches three cases: an unknown command or bad number (FormatException),
            // a missing argument (w[1] out of range) and an unknown key name (ArgumentException
            // from Enum.Parse). Any other exception ends Main.
            try {
                Run(w);
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
                Console.WriteLine(Usage);
                continue;
            }
            Show();
        }
    }

    static void Run(string[] w) {
        switch (w[0]) {
            case "hold":
            case "tap":
                // Parsing ignores case, so "e" and "E" both give KeyCode.E. "hold" keeps the key
                // down for w[2] seconds, while "tap" steps 0 seconds with it down.
                KeyCode key = Enum.Parse<KeyCode>(w[1], true);
                Input.SetKey(key, true);
                Engine.Step(w[0] == "hold" ? Number(w[2]) : 0);
                Input.SetKey(key, false);
                // After the release, the same two fixed timesteps are stepped as Scenes.Click uses
                // after its click.
                Engine.Step(2 * Time.fixedDeltaTime);
                break;
            case "click":
                if (!Scenes.Click(w[1])) Console.WriteLine("no button " + w[1] + " to click");
                break;
            case "mouse":
                // The press at X, Y lasts one frame and the release one more, so "mouse 40.5 80"
                // is a single click at that point.
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Input.SetMouseButton(0, true);
                Engine.Frame();
                Input.SetMouseButton(0, false);
                Engine.Frame();
                break;
            case "wait":
                Engine.Step(Number(w[1]));
                break;
            default:
                throw new FormatException();
        }
    }

    /// <summary>
    /// With the invariant culture, "0.5" reads as one half in any locale. Unparsable text throws
    /// FormatException, which Main catches.
    /// </summary>
    static float Number(string s) {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static void Show() {
        Console.WriteLine("  scene: " + SceneManager.GetActiveScene().name);
        Text[] texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != "").ToArray();
        Console.WriteLine("  texts: " + string.Join(" | ", texts.Select(t => t.name + ": " + t.text)));
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas) {
            // Only direct children of Canvas are listed: active ones with no Button, and either no
            // Graphic or an enabled one. So HelpImage, whose Image starts disabled, is hidden, and
            // the Help button never shows here.
            var panels = Enumerable.Range(0, canvas.transform.childCount).Select(canvas.transform.GetChild)
                .Where(t => t.gameObject.activeSelf && !t.GetComponent<Button>() && (!t.GetComponent<Graphic>() || t.GetComponent<Graphic>().enabled));
            Console.WriteLine("  open: " + string.Join(", ", panels.Select(t => t.name)));
        }
        Button[] buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable).ToArray();
        Console.WriteLine("  buttons: " + string.Join(", ", buttons.Select(b => b.name)));
        GameController3 free = UnityEngine.Object.FindObjectOfType<GameController3>();
        // Free roam has a GameController3, which supplies the player car. Otherwise the first
        // object with VehicleStandardInput stands as the car.
        Transform car = free ? free.GetPlayerCar() : UnityEngine.Object.FindObjectOfType<VehicleStandardInput>()?.transform;
        if (free && !free.playerInCar) {
            Console.WriteLine("  on foot at " + free.fpsPlayer.transform.position);
        } else if (car) {
            // Multiplying by 3.6 reads speed as metres per second: 10 gives "36.0 km/h".
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  car: {0:0.0} km/h at {1}, fuel {2:0.0}",
                car.GetComponent<VehicleController>().speed * 3.6f, car.position, car.GetComponent<Gasoline>().gasoline));
        }
    }
}
