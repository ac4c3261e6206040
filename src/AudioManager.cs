using UnityEngine;

/// <summary>
/// Plays one-shot sound effects for the scene.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;
	AudioSource source;

	void Awake()
	{
		instance = this;
		source = GetComponent<AudioSource>();
	}

	public void PlaySFXClip(AudioClip clip)
	{
		source.PlayOneShot(clip);
	}
}
