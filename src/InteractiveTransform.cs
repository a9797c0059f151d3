/*
 * Animates this object's local position and Euler rotation between the pose it had on Awake and a
 * target pose. The blend is driven by timer, which runs from 0 (default pose) to
 * transactionDuration (target pose). Interact reverses direction and fires the matching event;
 * ForceTranslate drives toward a chosen end, even in mid-motion. Each UpdateTransform step applies
 * the pose for the current timer, waits one fixed timestep, then advances timer and schedules
 * itself again until timer leaves that range.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class InteractiveTransform : MonoBehaviour {

    private Transform self;

    private bool inProgress;

    [Space]
    public Vector3 targetPosition;
    public Vector3 targetRotation;

    private Vector3 defaultPosition;
    private Vector3 defaultRotation;

    public float transactionDuration = 0.5f;

    [Space]
    public UnityEvent interactInDefault;
    public UnityEvent interactInTarget;

    /// <summary>
    /// A finished return leaves timer slightly below 0, which still counts as default. A finished
    /// outward move leaves it slightly above transactionDuration.
    /// </summary>
    public bool IsInDefaultPosition {
        get {
            return (timer <= 0);
        }
    }

    private float timer;

    private void Awake() {
        self = transform;
        defaultPosition = self.localPosition;
        defaultRotation = self.localEulerAngles;

        // Fires interactInTarget once at startup, before any interaction.
        interactInTarget.Invoke();
    }

    public void Interact() {
        if (inProgress) {
            return;
        }

        float step = 0;

        if (IsInDefaultPosition) {
            interactInDefault.Invoke();
            // Restarting from exactly 0 discards the small overshoot left by the previous run.
            // Resetting to transactionDuration in the other branch does the same at the far end.
            timer = 0;
            step = Time.fixedDeltaTime;
        }
        else {
            interactInTarget.Invoke();
            timer = transactionDuration;
            step = -Time.fixedDeltaTime;
        }

        // inProgress blocks further Interact calls until the coroutine chain ends. For example,
        // with a duration of 0.5 and a fixed step of 0.02, that takes about 27 steps.
        StartCoroutine(UpdateTransform(step));

        inProgress = true;
    }

    public void ForceTranslate(bool toDefault) {
        // At rest at the opposite end, timer snaps to the starting end and the motion begins. In
        // mid-motion, the running chain is stopped and restarted from the current timer in the
        // requested direction. At rest at the requested end, nothing happens.
        if (((timer <= 0) && !toDefault) || ((timer >= transactionDuration) && toDefault)) {
            inProgress = true;

            timer = toDefault ? transactionDuration : 0;

            StopAllCoroutines();

            StartCoroutine(UpdateTransform(toDefault ? -Time.fixedDeltaTime : Time.fixedDeltaTime));
        }
        else if ((timer > 0) && (timer < transactionDuration)) {
            inProgress = true;
            StopAllCoroutines();
            StartCoroutine(UpdateTransform(toDefault ? -Time.fixedDeltaTime : Time.fixedDeltaTime));
        }
    }

    private IEnumerator UpdateTransform(float step) {
        // The clamp is needed because the final steps run with timer just outside 0 to
        // transactionDuration.
        float progress = Mathf.Clamp01(timer / transactionDuration);

        self.localPosition = Vector3.Lerp(defaultPosition, targetPosition, progress);
        self.localEulerAngles = Vector3.Lerp(defaultRotation, targetRotation, progress);

        yield return new WaitForSeconds(Time.fixedDeltaTime);

        // The check uses timer before it is stepped, so one more pose is applied at the clamped
        // end before the chain stops.
        if ((timer >= 0) && (timer <= transactionDuration)) {
            timer += step;
            StartCoroutine(UpdateTransform(step));
        }
        else {
            inProgress = false;
        }
    }
}
