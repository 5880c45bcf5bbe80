/*
 * Moves a camera target along a cubic spline through movementTarget while the bed is used, and
 * back again on release. Use starts both coroutines only on its first frame and stops walking.
 * UseStop runs UpdateCR backward, and the camera is released and walking restored only once that
 * run reaches min.
 */
using UnityEngine;
using System.Collections;

public enum TransitionType
{
	Linear,
	EaseInQuad,
	EaseOutQuad,
	EaseInOutQuad,
};

public class TriggerBed : Trigger
{
	public TransitionType transitionType;

	public float speed = 2.0f;
	public float tightness = 0.5f;
	
	public Transform[] movementTarget;
	
	Transform target;
	Vector3 targetPosition;
	
	Vector3 lookAtPosition;
	
	Helpers.TransitionDelegate transitionFunction;
	
	float counter;
	
	bool goingToBed;
	
	float max;
	float min;

	void Start()
	{
		target = new GameObject("TARGET").transform;
		target.parent = movementTarget[0].parent;
		
		transitionFunction = Helpers.GetTransitionMethod(transitionType);
		
		// counter starts at min, 0.8/speed, which is where the backward run stops; speed 2 gives
		// 0.4.
		counter = min = 0.8f / speed;
	}
	
	public override void Use (RatCamera cam)
	{
		base.Use (cam);
		
		if(cam.target != target)
		{
			target.position = movementTarget[0].position;
			
			lookAtPosition = movementTarget[0].position;
			
			StopCoroutine("UpdateCR");
			StartCoroutine("UpdateCR", false);
			
			StopCoroutine("UpdateTransformCR");
			StartCoroutine("UpdateTransformCR");
			
			Rat.globalFactor = 0.0f; // allow rotation
		}
		
		cam.target = target;
	}
	
	public override void UseStop (RatCamera cam)
	{
		StopCoroutine("UpdateCR");
		StartCoroutine("UpdateCR", true);
	}
	
	static int clamp(int i, int size)
	{
		return Mathf.Clamp(i, 0, size-1);
	}
	
	IEnumerator UpdateTransformCR()
	{
		while(true)
		{
			target.position = targetPosition;
			
			if(counter >= max)
			{
				target.position += target.up * Mathf.Sin(Time.time * 3.0f) * 0.0175f;
			}
			
			yield return null;
		}
	}

	IEnumerator UpdateCR(bool back)
	{
		int size = movementTarget.Length;
		
		float pathPosition = 0.0f;
		
		// max is the time taken to cross the path: 5 points at speed 2 give 2 seconds.
		max = (size-1) / speed;
		
		while(true)
		{
			counter += back ? -Time.deltaTime : Time.deltaTime;
			
			if(counter >= max && !back)
			{
				break;
			}
			
			if(counter <= min && back)
			{
				break;
			}
			
			// The eased pathPosition runs from 0 to size-1 across the transform list.
			pathPosition = transitionFunction(0.0f, max, counter / max) * speed;
			
			// target trails one step behind the spline point and turns toward the new point, so it
			// faces along the path.
			targetPosition = lookAtPosition;
			
			// A pathPosition of 2.3 gives u 0.3 and the segment from point 2 to point 3, with
			// neighbours clamped at the ends.
			int unwrappedIndex = Mathf.FloorToInt(pathPosition);
			float u = pathPosition - unwrappedIndex;
			int i = unwrappedIndex % size;
			
			Vector3 p0 = movementTarget[clamp(i-1, size)].position;
		 	Vector3 p1 = movementTarget[clamp(i, size)].position;
		 	Vector3 p2 = movementTarget[clamp(i+1, size)].position;
		 	Vector3 p3 = movementTarget[clamp(i+2, size)].position;
			
			// Cubic Hermite basis: at u 0 only h1 is 1, giving p1, and at u 1 only h2 is 1, giving
			// p2. Tangents are neighbour differences scaled by tightness.
			float h1 =  2.0f * u * u * u + -3.0f * u * u + 0.0f * u + 1.0f;         // calculate basis function 1
			float h2 = -2.0f * u * u * u + 3.0f * u * u + 0.0f * u + 0.0f;          // calculate basis function 2
			float h3 =   1.0f * u * u * u + -2.0f * u * u + 1.0f * u + 0.0f;          // calculate basis function 3
			float h4 =  1.0f * u * u * u + -1.0f * u * u + 0.0f * u + 0.0f;         // calculate basis function 4
			
			Vector3 t1 = (p2 - p0) * tightness;
			Vector3 t2 = (p3 - p1) * tightness;
			
			lookAtPosition = p1 * h1 + p2 * h2 + t1 * h3 + t2 * h4;
			
			if((lookAtPosition - target.position).magnitude > 0.0001f)
			{
				target.rotation = Quaternion.RotateTowards(target.rotation, Quaternion.LookRotation((lookAtPosition - target.position).normalized), 180.0f * Time.deltaTime);
			}
			
			yield return null;
		}
		
		// Only a backward run that reached min, with the camera still on this target, releases it.
		if(counter <= min && cam && cam.target == target)
		{
			cam.target = null;
			Rat.globalFactor = 1.0f; // allow movement
			
			StopCoroutine("UpdateTransformCR");
		}
	}
	
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		foreach(Transform t in movementTarget)
		{
			Helpers.DrawTransform(t, Color.black);
		}
		
		Helpers.DrawTransform(target, Color.cyan);
	}
}
