/*
 * Rotates a UI arrow to point at a world target. Each physics step it subtracts the yaw toward the
 * target from the self transform's yaw and puts the difference on the rect's z axis, plus
 * rotationOffset. Setting Target through the property shows the arrow only when a target exists.
 */
using UnityEngine;
using UnityEngine.UI;


public class NavigationTransform : MonoBehaviour {
	public RectTransform navigatorRect;
	
	[Space]
	public bool useSelfTransform;
	public Transform selfTransform;
	
	public Transform target;
	public Transform Target { 
		get { return target; } 
		set {
			target = value;
			navigatorRect.gameObject.SetActive(target != null);
		}
	}

	
	private Vector3 direction;
	private Vector3 euler;

	public Vector3 rotationOffset = Vector3.zero;

	void OnEnable() {
		if (!selfTransform) {
			selfTransform = transform;
		}

		if (!Target) {
			// Goes through the setter so the arrow is hidden when no target was set in the
			// inspector.
			Target = null;
		}
	}

	void FixedUpdate() {
		if (target) {
			direction = target.position - selfTransform.position;
			// Example: with a yaw of 90 and the target straight ahead along +x, atan2 also gives
			// 90, so z becomes 0.
			euler = selfTransform.eulerAngles - Vector3.up * Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
			euler.z = euler.y;
			euler.x = euler.y = 0;

			navigatorRect.localEulerAngles = euler + rotationOffset;

			Debug.DrawRay(selfTransform.position, direction, Color.blue);
			Debug.DrawRay(selfTransform.position, selfTransform.forward * 10f, Color.blue);
			Debug.Log(euler);
		}
	}
}
