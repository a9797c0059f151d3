/*
 * While enabled, sets the animator integer named animatorTag to a random value in 0 to maxStates-1
 * every duration seconds.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RandomIdleAnimationController : MonoBehaviour {
    private Animator animator;

    public string animatorTag = "state";

    [Space]
    public float duration = 5;
    public int maxStates = 1;

    void OnEnable () {
        animator = GetComponent<Animator>();
        StartCoroutine(ChangeState());
	}

    void OnDisable() {
        StopAllCoroutines();
    }

    private System.Collections.IEnumerator ChangeState() {
        // The int overload of Random.Range excludes the upper bound, so a maxStates of 1 always
        // gives 0.
        animator.SetInteger(animatorTag, Random.Range(0, maxStates));

        yield return new WaitForSeconds(duration);

        StartCoroutine(ChangeState());
    }
}
