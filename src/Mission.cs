using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Completes once, when the player comes within radius of the target.
/// </summary>
public class Mission : MonoBehaviour {
    public Transform target;
    public float radius = 5;

    [Space]
    public UnityEvent onComplete;

    private Transform player;
    private bool completed;

    public void SetPlayer(Transform player) {
        this.player = player;
    }

    void Update() {
        if (!completed && player && target && Vector3.Distance(player.position, target.position) < radius) {
            completed = true;
            onComplete.Invoke();
        }
    }
}
