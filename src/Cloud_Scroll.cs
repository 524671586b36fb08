/*
 * Starts the scrollCloud animation at a random normalized time between 0 and 1.
 */
using UnityEngine;

public class Cloud_Scroll : MonoBehaviour {
	void Start () {
        Animator animator = GetComponent<Animator>();
        animator.Play("scrollCloud", -1, Random.Range(0f, 1f));
	}
}
