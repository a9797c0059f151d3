using UnityEngine;
using EVP;

/// <summary>
/// Follows the scene's route (the children of the object named routeName, in order), counting a lap at
/// each pass of the last waypoint. It drives the car only when the car is not controlled by the user.
/// </summary>
[RequireComponent(typeof(VehicleController))]
public class EVPSmartAICarController : MonoBehaviour {
    public bool controlledByUser;

    [Range(0, 1)]
    public float accelerationMod = 1;
    [Range(0, 1)]
    public float brakeMod = 1;

    public int lap;

    [Space]
    public string routeName = "Waypoints";
    public float reachDistance = 6;

    private VehicleController vehicleController;
    private Transform route;
    private int nextWaypoint;

    /// <summary>Laps and waypoints passed, plus a fraction for nearness to the next waypoint.</summary>
    public float Progress {
        get {
            if (!route) {
                return 0;
            }
            float distance = Vector3.Distance(transform.position, route.GetChild(nextWaypoint).position);
            return lap * route.childCount + nextWaypoint + 1 / (1 + distance);
        }
    }

    private void OnEnable() {
        vehicleController = GetComponent<VehicleController>();
        GameObject routeObject = GameObject.Find(routeName);
        route = routeObject && routeObject.transform.childCount > 0 ? routeObject.transform : null;
    }

    private void FixedUpdate() {
        if (!route) {
            return;
        }

        Vector3 toTarget = route.GetChild(nextWaypoint).position - transform.position;
        toTarget.y = 0;
        if (toTarget.magnitude < reachDistance) {
            nextWaypoint = (nextWaypoint + 1) % route.childCount;
            if (nextWaypoint == 0) {
                lap++;
            }
            return;
        }

        if (controlledByUser) {
            return;
        }

        float angle = Mathf.DeltaAngle(transform.eulerAngles.y, Mathf.Atan2(toTarget.x, toTarget.z) * Mathf.Rad2Deg);
        // Sharp turns at speed brake instead of accelerating.
        bool sharpTurn = Mathf.Abs(angle) > 45 && vehicleController.speed > 10;
        vehicleController.steerInput = Mathf.Clamp(angle / 30, -1, 1);
        vehicleController.throttleInput = sharpTurn ? 0 : accelerationMod;
        vehicleController.brakeInput = sharpTurn ? brakeMod : 0;
    }
}
