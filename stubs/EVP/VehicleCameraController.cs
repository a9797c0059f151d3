// Stand-in for the EVP vehicle-physics library: a camera placed by its target and the target's view config.
using UnityEngine;

namespace EVP {
    public class VehicleCameraController : MonoBehaviour {
        public Transform target;

        /// <summary>0 behind the car, 1 high behind it, 2 in the driver's seat.</summary>
        public int cameraMode;

        static readonly float[] heights = { 1, 2, 0.5f }, distances = { 1, 1.5f, 0 };

        VehicleViewConfig view;

        public void SetViewConfig(VehicleViewConfig config) {
            view = config;
        }

        public void NextCameraMode() {
            cameraMode = (cameraMode + 1) % 3;
            OnCarMoved();
        }

        public void OnCarMoved() {
            if (!target) return;
            float distance = view ? view.viewDistance : 6, height = view ? view.viewHeight : 2;
            float yaw = target.eulerAngles.y;
            transform.rotation = Quaternion.Euler(cameraMode == 1 ? 30 : 10, yaw, 0);
            transform.position = target.position + Quaternion.Euler(0, yaw, 0) * new Vector3(0, height * heights[cameraMode], -distance * distances[cameraMode]);
        }
    }
}
