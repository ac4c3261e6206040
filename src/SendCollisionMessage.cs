/*
 * Sends messageToBroadcast up the parent chain when a collider on a layer in collisionLayerToCheck
 * hits this object, either once or on every hit.
 */
using UnityEngine;

public class SendCollisionMessage : MonoBehaviour
{
	private void OnCollisionEnter(Collision col)
	{
		// Bit test: a collider on layer 8 gives 1 << 8 = 256, which passes only if that bit is set
		// in the mask.
		if ((this.collisionLayerToCheck & 1 << col.collider.gameObject.layer) > 0)
		{
			if (this.triggerOnce && !this.triggered)
			{
				this.triggered = true;
				base.SendMessageUpwards(this.messageToBroadcast, SendMessageOptions.DontRequireReceiver);
			}
			else if (!this.triggerOnce)
			{
				base.SendMessageUpwards(this.messageToBroadcast, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public LayerMask collisionLayerToCheck;

	public string messageToBroadcast;

	public bool triggerOnce;

	public bool triggered;
}
