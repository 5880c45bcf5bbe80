/*
 * Running wheel: use points the camera at whichever of two targets faces most like the camera, and
 * spins the wheel in that target's direction. Update moves strength toward targetStrength, which
 * drives the spin, the sound volume and the rocking of the chosen target. UseStop zeroes
 * targetStrength and restores both poses, so the wheel then winds down.
 */
using UnityEngine;
using System.Collections;

public class TriggerWheel : Trigger
{
	public float rotateSpeed = 222.0f;
	
	public Transform target1;
	public Transform target2;
	
	public Transform wheel;
	
	Transform target;
	
	float strength;
	float targetStrength;
	
	Vector3 target1OriginalPos;
	Vector3 target2OriginalPos;
	
	Quaternion target1OriginalRot;
	Quaternion target2OriginalRot;
	
	Vector3 targetOldPos;
	Vector3 targetNewPos;
	
	float currentWaitMax;
	float currentWait;
	
	IEnumerator Start()
	{
		audio.volume = 0.0f;
		
		target1OriginalPos = target1.position;
		target2OriginalPos = target2.position;
		
		target1OriginalRot = target1.rotation;
		target2OriginalRot = target2.rotation;
		
		target = new GameObject("TARGET").transform;
		target.parent = target1.parent;
		
		while(true)
		{
			targetOldPos = targetNewPos;
			// Jitter here reaches 0.15 units.
			targetNewPos = 0.15f * Random.insideUnitSphere;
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
			
		if(cam.target == target)
		{
			return;
		}
	
		cam.target = target;
		
		// target1 is chosen when its forward is closer in angle to the camera's forward. It spins
		// the wheel positively, and target2 spins it negatively.
		if(Vector3.Angle(cam.transform.forward, target1.forward) < Vector3.Angle(cam.transform.forward, target2.forward))
		{
			targetStrength = 1.0f;
			target.position = target1.position;
			target.rotation = target1.rotation;
		}
		else
		{
			targetStrength = -1.0f;
			target.position = target2.position;
			target.rotation = target2.rotation;
		}
	}
	
	public override void UseStop (RatCamera cam)
	{
		if(cam)
		if(cam.target == target)
		{
			cam.target = null;
		}
		
		targetStrength = 0.0f;
		target1.position = target1OriginalPos;
		target2.position = target2OriginalPos;
		
		target1.rotation = target1OriginalRot;
		target2.rotation = target2OriginalRot;
	}
	
	void Update()
	{
		// This RotateAround overload takes radians, so rotateSpeed acts as degrees per second
		// scaled by strength.
		wheel.RotateAround(Vector3.right, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime * strength);
		
		// strength changes by 1 per second, so going from 0 to ±1 takes a second.
		strength = Mathf.MoveTowards(strength, targetStrength, 1.0f * Time.deltaTime);
		
		if(strength != 0.0f)
		{
			audio.volume = Mathf.Abs(strength);
		
			if(targetStrength > 0.0f)
			{
				// Rocks the target around the wheel by up to 0.3° per frame, times strength.
				target1.RotateAround(wheel.position, wheel.forward, Mathf.Sin(Time.time * 2.0f) * 0.3f * strength);
				
				target.position = target1.position;
				target.rotation = target1.rotation;
				target.position += Vector3.Lerp(targetOldPos, targetNewPos, (currentWaitMax - currentWait) / currentWaitMax);
			}
			else
			if(targetStrength < 0.0f)
			{
				target2.RotateAround(wheel.position, wheel.forward, Mathf.Sin(Time.time * 2.0f) * 0.3f * strength);
				
				target.position = target2.position;
				target.rotation = target2.rotation;
				target.position += Vector3.Lerp(targetOldPos, targetNewPos, (currentWaitMax - currentWait) / currentWaitMax);
			}
		}
	}
	
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		Helpers.DrawTransform(target1, Color.blue);
		Helpers.DrawTransform(target2, Color.yellow);
		
		if(target)
		{
			Helpers.DrawTransform(target, Color.red);
		}
	}
}
