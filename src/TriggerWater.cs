/*
 * Points the camera at a target that swings back and forth with random jitter, and plays the sound
 * repeatedly while use is held.
 */
using UnityEngine;
using System.Collections;

public class TriggerWater : Trigger
{
	public Transform target;
	
	public float speed = 2.0f;
	
	Vector3 tar1;
	Vector3 tar2;
	
	Vector3 targetOldPos;
	Vector3 targetNewPos;
	
	float currentWaitMax;
	float currentWait;
	
	IEnumerator Start()
	{
		// The swing runs between 0.01 in front of the start position and 0.02 behind it.
		tar1 = target.position + target.forward * 0.01f;
		tar2 = target.position - target.forward * 0.02f;
		
		while(true)
		{
			targetOldPos = targetNewPos;
			targetNewPos = 0.01f * Random.insideUnitSphere;
			currentWaitMax = currentWait = Random.value * 0.3f + 0.2f;
			
			while(currentWait > 0)
			{
				yield return null;
				currentWait -= Time.deltaTime;
			}
		}
	}
	
	public override void Use (RatCamera cam)
	{
		base.Use (cam);
			
		if(cam.target != target)
		{
			cam.target = target;
			StartCoroutine("SoundCR");
		}
	}
	
	public override void UseStop (RatCamera cam)
	{
		if(cam)
		if(cam.target == target)
		{
			cam.target = null;
		}
		
		StopCoroutine("SoundCR");
	}
	
	IEnumerator SoundCR()
	{
		yield return new WaitForSeconds(0.5f);
		
		while(true)
		{
			audio.pitch = 0.7f + 0.2f * Random.value;
			audio.volume = 1.0f - 0.1f * Random.value;
			audio.Play();
			
			// Each play comes after the clip length plus up to 0.4 s, following an initial 0.5 s
			// delay.
			yield return new WaitForSeconds(audio.clip.length + Random.value * 0.4f);
		}
	}
	
	void Update()
	{
		// PingPong runs 0→1→0, so at speed 2 each sweep takes 0.5 s. The target moves even when
		// the trigger is not in use.
		target.position = Vector3.Lerp(tar1, tar2, Mathf.PingPong(Time.time * speed, 1.0f));
		
		target.position += Vector3.Lerp(targetOldPos, targetNewPos, (currentWaitMax - currentWait) / currentWaitMax);
	}
	
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		Helpers.DrawTransform(target, Color.cyan);
	}
}
