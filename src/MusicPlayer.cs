/*
 * Plays the playlist in order and loops it. Each PlayNext waits for a delay, advances index with
 * wrap-around, plays that clip and schedules the next one after the clip's length. Disabling stops
 * playback and the chain; re-enabling restarts the current clip from the start. SwitchEnableState
 * toggles enabled at most once per duration seconds of real time.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
	private AudioSource source;

	public AudioClip[] playlist = new AudioClip[0];

	private int index;

	public float duration = 0.5f;

	private float lastChangeTime;



	private void Awake ()
	{
		// Starting at -1 makes the first PlayNext land on clip 0. It also keeps OnEnable, which
		// runs right after Awake, from playing before any clip is chosen.
		index = -1;
		source = GetComponent<AudioSource> ();
		StartCoroutine (PlayNext (0));
	}

	public void SwitchEnableState ()
	{
		if (Time.realtimeSinceStartup > lastChangeTime + duration) {
			enabled = !enabled;
			lastChangeTime = Time.realtimeSinceStartup;
		}
	}

	private void OnEnable ()
	{
		if (source.clip && index >= 0) {
			source.Play ();
			StartCoroutine (PlayNext (playlist [index].length));
		}
	}

	private void OnDisable ()
	{
		if (source.clip) {
			source.Stop ();
			StopAllCoroutines ();
		}
	}

	private IEnumerator PlayNext (float delay)
	{
		yield return new WaitForSeconds (delay);

		if (playlist.Length > 0) {
			index = (index + 1) % playlist.Length;
			source.clip = playlist [index];
			source.Play ();

			StartCoroutine (PlayNext (playlist [index].length));
		}
	}
}
