/*
 * Component that forwards Play to the assigned TweenGroup.
 */
using UnityEngine;


public class TweenGroupMono : MonoBehaviour {


	public TweenGroup group;

	public void Play() {
		group.Play();
	}

}
