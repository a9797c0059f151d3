using UnityEngine;

public class SpawnPlacesHolder : MonoBehaviour {
    /// <summary>Where the player stands after getting out of this car.</summary>
    public Transform playerFPSPlace;
}
