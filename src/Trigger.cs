/*
 * Base class for use zones: entering makes this the rat's current trigger, and leaving clears it
 * and calls UseStop.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
	protected RatCamera cam;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.GetComponent<Rat>())
		{
			Rat.currentTrigger = this;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.GetComponent<Rat>() && Rat.currentTrigger == this)
		{
			Rat.currentTrigger = null;
			// cam is still null here if Use never ran, so UseStop overrides must handle a null
			// camera.
			UseStop(cam);
		}
	}
	
	void Awake()
	{
		if(renderer)
		{
			renderer.enabled = false;
		}
	
		collider.isTrigger = true;
	}
	
	public virtual void Use(RatCamera cam)
	{
		this.cam = cam;
	}
	
	public virtual void UseStop(RatCamera cam)
	{
		
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.matrix = transform.localToWorldMatrix;
		
		Gizmos.color = Color.red;
		// Two slightly different cubes give a thicker outline in the trigger's local space.
		Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
		Gizmos.DrawWireCube(Vector3.zero, Vector3.one * 1.02f);
		
		Gizmos.matrix = Matrix4x4.identity;
		
		Gizmos.DrawSphere(transform.position, 0.2f);
	}
}
