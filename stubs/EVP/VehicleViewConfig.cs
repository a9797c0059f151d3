// Stand-in for the EVP vehicle-physics library: how far behind and how high the camera follows the car.
using UnityEngine;

namespace EVP {
    public class VehicleViewConfig : MonoBehaviour {
        public float viewDistance = 6, viewHeight = 2;
    }
}
