/*
 * Blends the camera between an origin on the rat and whatever transform a trigger sets as target.
 */
using UnityEngine;

public class RatCamera : MonoBehaviour
{
	public float factor;
	
	public Transform target;
	
	Transform origin;
	
	Transform lastTarget;
	
	void Awake()
	{
		// The origin takes the camera's place under its parent, and the camera is detached so it
		// can move freely.
		GameObject originObject = new GameObject("CAMERA ORIGIN");
		origin = originObject.transform;
		originObject.transform.parent = transform.parent;
		originObject.transform.position = transform.position;
		originObject.transform.rotation = transform.rotation;
		transform.parent = null;
	}
	
	void Update()
	{
		// Blending in takes 2/3 s and blending out 0.5 s. lastTarget lets the return blend away
		// from a target that has been cleared.
		factor = Mathf.Clamp01(factor + (target ? 1.5f : -2.0f) * Time.deltaTime);
		
		if(target)
		{
			lastTarget = target;
		}
		else
		if(factor <= 0.0f)
		{
			lastTarget = null;
		}
		
		if(lastTarget)
		{
			transform.position = Vector3.Lerp(origin.position, lastTarget.position, factor);
			transform.rotation = Quaternion.Slerp(origin.rotation, lastTarget.rotation, factor);
		}
		else
		{
			transform.position = origin.position;
			transform.rotation = origin.rotation;
		}
	}
}
