using UnityEngine;

/// <summary>
/// Tween that uses relative to transform scale and position
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween To Transform Position")]
public class TweenToTransformPosition : UITweener
{
	public Transform to;
	public bool parentWhenFinished = false;
	/// <summary>
	/// Start position is kept on a temporary GameObject; Begin resets it so each play starts from
	/// the current position.
	/// </summary>
	Transform from;
	Transform mTrans;
	Vector3 mPos;


	
	/// <summary>
	/// Tween the value.
	/// </summary>
	
	protected override void OnUpdate (float factor, bool isFinished)	{
		// Does nothing while to is null; only position is blended.
		if (to != null) {
			if (mTrans == null) {
				mTrans = transform;
				mPos = mTrans.position;
			}
			if (from == null) {
				GameObject go = new GameObject("from");
				go.transform.position = transform.position;
				from = go.transform;
			}
			mTrans.position = from.position * (1f - factor) + to.position * factor;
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
	
	static public TweenToTransformPosition Begin (GameObject go, float duration, Transform to){
		TweenToTransformPosition comp = UITweener.Begin<TweenToTransformPosition>(go, duration);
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
