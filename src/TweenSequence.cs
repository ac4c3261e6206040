/*
 * Chains UITweeners so that each one's finish calls PlayNext, which restarts the next tween from
 * its beginning. With loop set, the index wraps to zero after the last tween.
 */
using UnityEngine;

public class TweenSequence : MonoBehaviour {

	public UITweener[] tweens;
	public bool loop;
	public bool playOnAwake = true;
	int _currentTween = -1;

	void Awake() {
		foreach (var item in tweens) {
			// Adds the hook only if this component's PlayNext is not already registered, so one
			// finish never advances the sequence twice.
			if (item.onFinished.Find((EventDelegate eD)=>{return eD.target == this && eD.methodName == "PlayNext";})==null) {
				item.onFinished.Add(new EventDelegate(this, "PlayNext"));
			}
		}
		if (playOnAwake) {
			PlayNext();
		}
	}

	public void PlayNext() {
		_currentTween++;
		if (_currentTween >= tweens.Length && loop) {
			_currentTween=0;
		}
		if (_currentTween < tweens.Length) {
			tweens[_currentTween].PlayForward_FromBeginning();
		}
	}

}
