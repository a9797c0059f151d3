/*
 * Toggles the attached Light every duration seconds while enabled, starting from off. Disabling
 * stops the loop and leaves the light off.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class LightBlinker : MonoBehaviour {
    private Light target;

    public float duration = 0.5f;

    private void Awake() {
        target = GetComponent<Light>();
    }

    void OnEnable() {
        if (target) {
            target.enabled = false;
            StartCoroutine(UpdateStage());
        }
    }

    void OnDisable() {
        if (target) {
            target.enabled = false;
            StopAllCoroutines();
        }
    }

    private IEnumerator UpdateStage() {
        yield return new WaitForSeconds(duration);

        if (target) {
            target.enabled = !target.enabled;
        }

        // Each pass starts a fresh coroutine, so the blinking continues until StopAllCoroutines
        // runs in OnDisable.
        StartCoroutine(UpdateStage());
    }
}
