using UnityEngine;

/// <summary>
/// Tween that uses relative to transform scale and position
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween To Transform")]
public class TweenToTransform : UITweener
{
public Transform to;
	public bool parentWhenFinished = false;
	public bool ignoreScale=false;
	/// <summary>
	/// Start pose is kept on a temporary GameObject so the blend always starts where the tween
	/// began.
	/// </summary>
	Transform from;
	Transform mTrans;
	Vector3 mPos;
	Quaternion mRot;
	Vector3 mScale;



	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished)
	{
		// Does nothing while to is null.
		if (to != null) {
			if (mTrans == null) {
				mTrans = transform;
				mPos = mTrans.position;
				mRot = mTrans.rotation;
				mScale = mTrans.localScale;
			}
			if (from == null) {
				// Begin resets from to null, so each play captures the current pose.
				GameObject go = new GameObject("from");
				go.transform.position = transform.position;
				go.transform.rotation = transform.rotation;
				// With ignoreScale the object's scale is never changed.
				if (!ignoreScale) {
					go.transform.localScale = transform.localScale;
				}
				from = go.transform;
			}
			mTrans.position = from.position * (1f - factor) + to.position * factor;
			if (!ignoreScale) {
				mTrans.localScale = from.localScale * (1f - factor) + to.localScale * factor;
			}
			mTrans.rotation = Quaternion.Slerp(from.rotation, to.rotation, factor);
			if (isFinished) {
				// The temporary start object is removed once the tween is back at its start, so a
				// reverse play after a forward one still knows where to return.
				if (factor == 0f) {
					Destroy(from.gameObject);
				}
				if (parentWhenFinished) {
					// Parenting at the end makes the object follow to afterwards.
					mTrans.parent = to;
				}
			}
		}
	}
	void OnDestroy() {
		//a paused tween keeps its start object until it is destroyed
		if (from != null) {
			Destroy(from.gameObject);
		}
	}
	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenToTransform Begin (GameObject go, float duration, Transform to)
	{
		TweenToTransform comp = UITweener.Begin<TweenToTransform>(go, duration);
		if (comp.from != null) {
			Destroy(comp.from.gameObject);
		}
comp.from = null;
	comp.to = to;


		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
