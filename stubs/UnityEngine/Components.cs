// Stand-in for the Unity engine's built-in components: plain physics (forces change velocity, drag
// fades it, no collision detection), joints, colliders, line, animator, camera, text mesh and audio.
// What a player would see or hear is printed.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;

		/// <summary>A continuous force over one fixed step.</summary>
		public void AddForce(Vector3 force)
		{
			if (!isKinematic) velocity = velocity + force / mass * Engine.step;
		}
		public void AddTorque(Vector3 torque) { }

		internal void Step(float dt)
		{
			if (isKinematic || !gameObject.activeInHierarchy) return;
			transform.position = transform.position + velocity * dt;
			velocity = velocity * Math.Max(0f, 1f - drag * dt);
		}
	}

	public struct SoftJointLimit
	{
		public float limit;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
	}

	public class SpringJoint : Joint
	{
		public float maxDistance;
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis;
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit;
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}
	public class BoxCollider : Collider { public Vector3 size = Vector3.one; }
	public class SphereCollider : Collider { public float radius = 0.5f; }

	public struct ContactPoint
	{
		public Vector3 point;
	}

	/// <summary>Built by the host or a test that sends OnCollisionEnter or OnCollisionExit.</summary>
	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Collision(Collider other, Vector3 point) { collider = other; contacts = new[] { new ContactPoint { point = point } }; }
		public Transform transform { get { return collider.transform; } }
	}

	[Serializable]
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class LineRenderer : Behaviour
	{
		public Vector3[] positions = new Vector3[3];
		public void SetVertexCount(int count) { positions = new Vector3[count]; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Animator : Behaviour { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	public class TextMesh : Component
	{
		string shown;
		public string text { get { return shown; } set { shown = value; Debug.Log("[" + name + "] " + value); } }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>Prints the volume when it changes.</summary>
	public static class AudioListener
	{
		static float level = 1f;
		public static float volume { get { return level; } set { if (value != level) Debug.Log("[volume] " + value); level = value; } }
	}

	/// <summary>Prints the clip it plays.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool isPlaying;

		public void Play() { isPlaying = true; Debug.Log("[sound] " + (clip == null ? "none" : clip.name)); }
		public void PlayOneShot(AudioClip oneShot) { Debug.Log("[sound] " + (oneShot == null ? "none" : oneShot.name)); }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}
}
