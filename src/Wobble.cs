/*
 * Bobs an object up and down under its parent and tilts it to look ahead. The motion shrinks when
 * the parent moves slowly.
 */
using UnityEngine;

public class Wobble : MonoBehaviour
{
	public float speed = 1.0f;
	public float amplitude = 0.1f;
	public float minFactor = 0.1f;
	public float normalSpeed = 2.0f;
	public float distance = 2.0f;
	
	Transform trans;
	
	Vector3 startPos;
	Vector3 lookAtPos;
	
	public float timeDelta;
	
	float targetFactor = 1.0f;
	float curFactor;
	
	Vector3 lastPos;
	
	void Awake()
	{
		trans = transform;
		startPos = trans.localPosition;
		lastPos = trans.parent.position;
	}
	
	void Update()
	{
		curFactor = Mathf.MoveTowards(curFactor, targetFactor, 2.0f * Time.deltaTime);
		
		trans.localPosition = startPos + Vector3.up * curFactor * Mathf.Sin(Time.time * speed) * amplitude;
		
		Vector3 target = trans.parent.position + trans.parent.forward * distance;
		
		// timeDelta offsets the phase of the look's bob from the position's bob.
		trans.LookAt(target + trans.parent.up * curFactor * Mathf.Sin(Time.time * speed + timeDelta) * amplitude, trans.parent.up);
		
		float moved = (trans.parent.position - lastPos).magnitude;
		
		// A parent moving at normalSpeed gives factor 1. At 1 unit/s with normalSpeed 2 the factor
		// is 0.5, and standing still gives minFactor.
		targetFactor = Mathf.Clamp(moved / (normalSpeed * Time.deltaTime), minFactor, 1.0f);
		
		lastPos = trans.parent.position;
	}
}
