/*
 * Points the camera at the food target nearest the camera and makes it dip and rise in a loop
 * while use is held. Start builds the camera target and pivots, then loops a small random jitter.
 * UseCR rotates the chosen target transform, and UpdateCR copies its pose plus jitter onto the
 * camera target each frame. UseStop stops both and restores the pose.
 */
using UnityEngine;
using System.Collections;

public class TriggerFood : Trigger
{
	public Transform[] targets;
	
	Transform target;
	
	Vector3 originalPos;
	Quaternion originalRot;
	
	Vector3[] pivots;
	
	int current = -1;
	
	float time;
	
	Vector3 targetOldPos;
	Vector3 targetNewPos;
	
	float currentWaitMax;
	float currentWait;
	
	IEnumerator Start()
	{
		target = new GameObject("TARGET").transform;
		target.parent = targets[0].parent;
		
		pivots = new Vector3[targets.Length];
		for(int i=0; i<targets.Length; i++)
		{
			// Pivots sit 0.5 units below each target along its up axis, so the dips swing around
			// that point.
			pivots[i] = targets[i].position - targets[i].up * 0.5f;
		}
		
		while(true)
		{
			targetOldPos = targetNewPos;
			// A new jitter point within 0.01 units is picked every 0.2 to 0.5 s, and UpdateCR
			// blends toward it by the elapsed fraction.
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
		
		// Use repeats every held frame, so the setup runs only on the first.
		if(cam.target == target)
		{
			return;
		}
		
		cam.target = target;
		
		// camera distance, pick the nearest transform
		float[] distances = new float[targets.Length];
		current = 0;
		
		for(int i=0; i<targets.Length; i++)
		{
			distances[i] = Vector3.Distance(cam.transform.position, targets[i].position);
			
			if(i != 0)
			if(distances[i] < distances[current])
			{
				current = i;
			}
		}
		
		// The original pose is saved because UseCR rotates the real target transform.
		target.position = originalPos = targets[current].position;
		target.rotation = originalRot = targets[current].rotation;
		cam.GetComponent<DepthOfFieldScatter>().focalTransform = transform;
		
		StartCoroutine("UseCR");
		
		StartCoroutine("UpdateCR");
	}
	
	public override void UseStop (RatCamera cam)
	{
		if(cam)
		if(cam.target == target)
		{
			cam.target = null;
			cam.GetComponent<DepthOfFieldScatter>().focalTransform = null;
		}
		
		StopCoroutine("UseCR");
		
		StopCoroutine("UpdateCR");
		
		// current is -1 before a Use and after stopping, so a UseStop without a Use restores no pose.
		if(current < 0)
		{
			return;
		}
		
		targets[current].position = originalPos;
		targets[current].rotation = originalRot;
		
		current = -1;
	}
	
	IEnumerator UseCR()
	{
		float angle = 30.0f;
		
		while(true)
		{
			if(current < 0)
			{
				yield break;
			}
			
			// Each cycle waits 0.7–1.0 s, dips 30° at 120°/s, waits 0.8–1.2 s, rises at 90°/s,
			// then plays the sound.
			yield return new WaitForSeconds(Random.value * 0.3f + 0.7f);
			
			while(angle > 0.0f)
			{
				const float dipSpeed = 120.0f;
				
				float move = dipSpeed * Time.deltaTime;
				targets[current].RotateAround(pivots[current], targets[current].right, move);
				angle -= move;
				
				yield return null;
			}
			
			if(current < 0)
			{
				yield break;
			}
			
			yield return new WaitForSeconds(Random.value * 0.4f + 0.8f);
			
			const float riseSpeed = 90.0f;
			
			while(angle < 30.0f)
			{
				float move = -riseSpeed * Time.deltaTime;
				targets[current].RotateAround(pivots[current], targets[current].right, move);
				angle -= move;
				
				yield return null;
			}
			
			// Pitch varies from 0.9 to 1.2 and volume from 0.9 to 1.0 on each bite.
			audio.pitch = 0.9f + 0.3f * Random.value;
			audio.volume = 1.0f - 0.1f * Random.value;
			audio.Play();
		}
	}
	
	IEnumerator UpdateCR()
	{
		while(true)
		{
			if(current < 0)
			{
				yield break;
			}
			
			yield return null;
			
			target.position = targets[current].position;
			target.rotation = targets[current].rotation;
			
			target.position += Vector3.Lerp(targetOldPos, targetNewPos, (currentWaitMax - currentWait) / currentWaitMax);
		}
	}
	
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		foreach(Transform t in targets)
		{
			Helpers.DrawTransform(t, Color.white);
		}
		
		if(target)
		{
			Helpers.DrawTransform(target, Color.red);
		}
	}
}
