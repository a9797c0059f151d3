/*
 * On enable, picks the prefab whose type matches the input type stored by InputManager,
 * instantiates it as a child of this object, and passes its VehicleMobileInput to anyone
 * subscribed to onMobileInputCreated. Subscribers must attach before this component enables, or
 * they miss the call.
 */
using UnityEngine;

public class InputContainer : MonoBehaviour {

    [System.Serializable]
    public class TypedPrefab {
        public InputType type;
        public GameObject prefab;
    }

    public TypedPrefab[] prefabs = new TypedPrefab[0];

    private void OnEnable() {
        InputType type = InputManager.CurrentInputType;

        Object target = null;

        // The loop does not stop at the first match, so if several entries share a type the last
        // one wins. With no match, an error is logged and nothing is created.
        foreach (TypedPrefab current in prefabs) {
            if (current.type == type) {
                target = current.prefab;
            }
        }

        if (target == null) {
            Debug.LogError("Target prefab is NULL! Current input type - " + type);
            return;
        }

        GameObject holder = Instantiate(target) as GameObject;
        // Passing false keeps the prefab's local position, rotation and scale relative to this
        // holder.
        holder.transform.SetParent(transform, false);

        if (onMobileInputCreated != null) {
            // GetComponent gives null if the prefab has no VehicleMobileInput, and that null is
            // passed on as is.
            onMobileInputCreated.Invoke(holder.GetComponent<VehicleMobileInput>());
        }
    }

    #region delegate regions

    public delegate void OnMobileInputCreatedDelegate(VehicleMobileInput input);

    public event OnMobileInputCreatedDelegate onMobileInputCreated;

    #endregion
}
