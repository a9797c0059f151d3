using UnityEngine;
using EVP;

/// <summary>
/// The car's fuel, 0 to 100: drains with the distance driven while enabled, and an empty tank blocks
/// the throttle.
/// </summary>
[RequireComponent(typeof(MovementBlocker))]
public class Gasoline : MonoBehaviour {
    [Range(0, 100)]
    public float gasoline = 100;

    /// <summary>Fuel used per metre.</summary>
    public float consumption = 0.02f;

    [Space]
    public int pricePerUnit = 1;
    public int cans;
    public float canVolume = 25;

    private VehicleController vehicleController;
    private MovementBlocker movementBlocker;

    private void Awake() {
        vehicleController = GetComponent<VehicleController>();
        movementBlocker = GetComponent<MovementBlocker>();
    }

    private void FixedUpdate() {
        gasoline = Mathf.Max(0, gasoline - Mathf.Abs(vehicleController.speed) * Time.fixedDeltaTime * consumption);
        movementBlocker.throttleBlocked = gasoline <= 0;
    }

    private void OnDisable() {
        movementBlocker.throttleBlocked = false;
    }

    public void RefuelBy(float value) {
        gasoline = Mathf.Clamp(gasoline + value, 0, 100);
    }

    public void SetGasolineFull() {
        gasoline = 100;
    }

    /// <summary>Buys the missing fuel when the player has the money for all of it.</summary>
    public void OnBtnRefuel() {
        PlayerMoney money = FindObjectOfType<PlayerMoney>();
        if (money && money.GetMoney(Mathf.CeilToInt((100 - gasoline) * pricePerUnit))) {
            SetGasolineFull();
        }
    }

    /// <summary>Empties one can into the tank.</summary>
    public void RefuelWithCans() {
        if (cans > 0) {
            cans--;
            RefuelBy(canVolume);
        }
    }
}
