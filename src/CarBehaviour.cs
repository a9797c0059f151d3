/*
 * Toggles a car's blinkers, emergency lights and front lights, plays its horn and siren, and
 * reports changes through one event. Each of the left, right and emergency methods flips its flag,
 * then UpdateBlinkers recomputes both sides from all three flags. Raise then sends the on or off
 * value with this instance. Door moves and Player-tagged trigger entries and exits are reported
 * the same way. SetPoliceHorn sets a flag that Horn reads, and a coroutine may clear it later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Values come in on/off pairs. Each toggle raises the member matching its new flag.
/// </summary>
public enum BehaviourEvent {
    DRIVER_DOOR, DRIVER_DOOR_CLOSE,
    CAN_ENTER, CANNOT_ENTER,
    LEFT_BLINKER, LEFT_BLINKER_OFF,
    RIGHT_BLINKER, RIGHT_BLINKER_OFF,
    EMERGENCY, EMERGENCY_OFF,
    FRONT_LIGHT, FRONT_LIGHT_OFF
}

/// <summary>
/// Listeners get the car that raised the event, so one handler can serve several cars.
/// </summary>
public delegate void BehaviourEventDelegate(BehaviourEvent e, CarBehaviour behaviour);

/// <summary>
/// A car's lights, horn and siren, its driver door, and the trigger around it where a player can get in.
/// </summary>
public class CarBehaviour : MonoBehaviour {
    public LightBlinker[] leftBlinkers = new LightBlinker[0];
    public LightBlinker[] rightBlinkers = new LightBlinker[0];
    public Light[] frontLights = new Light[0];

    [Space]
    public AudioSource hornSource;
    public AudioClip hornClip;
    public AudioClip policeHornClip;

    [Space]
    public GameObject sirenGO;
    public AudioSource sirenSource;

    public event BehaviourEventDelegate onBehaviourEvent;

    public bool LeftLightActive { get; private set; }
    public bool RightLightActive { get; private set; }
    public bool EmergencyActive { get; private set; }
    public bool FrontLightActive { get; private set; }

    private bool policeHorn;

    public void LeftLight() {
        LeftLightActive = !LeftLightActive;
        UpdateBlinkers();
        Raise(LeftLightActive ? BehaviourEvent.LEFT_BLINKER : BehaviourEvent.LEFT_BLINKER_OFF);
    }

    public void RightLight() {
        RightLightActive = !RightLightActive;
        UpdateBlinkers();
        Raise(RightLightActive ? BehaviourEvent.RIGHT_BLINKER : BehaviourEvent.RIGHT_BLINKER_OFF);
    }

    /// <summary>Blinks both sides, whatever the left and right switches say.</summary>
    public void Emergency() {
        EmergencyActive = !EmergencyActive;
        UpdateBlinkers();
        Raise(EmergencyActive ? BehaviourEvent.EMERGENCY : BehaviourEvent.EMERGENCY_OFF);
    }

    public void FrontLight() {
        FrontLightActive = !FrontLightActive;
        foreach (Light light in frontLights) {
            light.enabled = FrontLightActive;
        }
        Raise(FrontLightActive ? BehaviourEvent.FRONT_LIGHT : BehaviourEvent.FRONT_LIGHT_OFF);
    }

    private void UpdateBlinkers() {
        foreach (LightBlinker blinker in leftBlinkers) {
            // Left off with emergency on still blinks the left side. Turning emergency off with
            // left on keeps the left side blinking.
            blinker.enabled = LeftLightActive || EmergencyActive;
        }
        foreach (LightBlinker blinker in rightBlinkers) {
            blinker.enabled = RightLightActive || EmergencyActive;
        }
    }

    public void Horn() {
        // The clip is picked at each press, so a SetPoliceHorn call changes only the next press.
        hornSource.clip = policeHorn ? policeHornClip : hornClip;
        hornSource.Play();
    }

    public void HornStop() {
        hornSource.Stop();
    }

    /// <summary>
    /// Toggles on the source's playing state. sirenGO is not touched here.
    /// </summary>
    public void Siren() {
        if (sirenSource.isPlaying) {
            sirenSource.Stop();
        } else {
            sirenSource.Play();
        }
    }

    /// <summary>The horn sounds as a police horn for the given seconds; 0 keeps it for good.</summary>
    public void SetPoliceHorn(float time) {
        policeHorn = true;
        // Cancels a pending EndPoliceHorn so the newest duration counts. For example, 5 s then 10
        // s two seconds later ends 10 s after the second call. It also stops any other coroutine
        // on this component.
        StopAllCoroutines();
        if (time > 0) {
            StartCoroutine(EndPoliceHorn(time));
        }
    }

    private IEnumerator EndPoliceHorn(float time) {
        yield return new WaitForSeconds(time);
        policeHorn = false;
    }

    /// <summary>Wired to the driver door's InteractiveTransform: opening from its default pose.</summary>
    public void OnDriverDoorOpen() {
        Raise(BehaviourEvent.DRIVER_DOOR);
    }

    /// <summary>Wired to the driver door's InteractiveTransform: moving back to its default pose.</summary>
    public void OnDriverDoorClose() {
        Raise(BehaviourEvent.DRIVER_DOOR_CLOSE);
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            Raise(BehaviourEvent.CAN_ENTER);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Player")) {
            Raise(BehaviourEvent.CANNOT_ENTER);
        }
    }

    private void Raise(BehaviourEvent e) {
        // With no subscribers nothing happens.
        if (onBehaviourEvent != null) {
            onBehaviourEvent(e, this);
        }
    }
}
