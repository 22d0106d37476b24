using System;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name from clips through the AudioSource on the same object. Awake
/// makes this the static Manager. A looped sound (the music) replaces the one playing; the others
/// play over it.
/// </summary>
[Serializable]
public class Sound : MonoBehaviour
{
	[NonSerialized]
	public static Sound Manager;

	public AudioClip[] clips;

	private AudioSource source;

	public virtual void Awake()
	{
		Manager = this;
		source = (AudioSource)GetComponent(typeof(AudioSource));
	}

	public virtual void Play(string name)
	{
		Play(name, false);
	}

	public virtual void Play(string name, bool loop)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip.name != name)
			{
				continue;
			}
			if (loop)
			{
				source.clip = clip;
				source.loop = true;
				source.Play();
			}
			else
			{
				source.PlayOneShot(clip);
			}
			return;
		}
	}
}
