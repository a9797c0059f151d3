// Stand-in for the EVP vehicle-physics library: there is no damage model, so there are no bent meshes.
using UnityEngine;

namespace EVP {
    public class VehicleDamage : MonoBehaviour {
        public void ResetMeshes() { }
    }
}
