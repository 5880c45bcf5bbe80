using UnityEngine;
using System.Collections;

public class SoundPlay : MonoBehaviour
{
	public float pitchMin = 0.9f;
	public float pitchMax = 1.1f;
	
	IEnumerator Start()
	{
		audio.pitch = Random.Range(pitchMin, pitchMax);
		
		// Waits the clip length over the pitch, as long as the sound plays, before destroying the
		// one-shot sound object.
		yield return new WaitForSeconds(audio.clip.length / audio.pitch);
		
		Destroy(gameObject);
	}
}
