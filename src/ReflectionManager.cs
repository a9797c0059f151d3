/*
 * Instantiates the reflection prefab as a child of the given object, keeping the prefab's local
 * transform. A missing prefab or object means nothing is created.
 */
using UnityEngine;

public class ReflectionManager : MonoBehaviour {
    public GameObject sceneReflectionPrefab;

    public void ApplyReflection (GameObject obj) {
        if (sceneReflectionPrefab && obj) {
            GameObject.Instantiate(sceneReflectionPrefab, obj.transform, false);
        }
	}
}
