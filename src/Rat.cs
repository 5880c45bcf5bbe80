/*
 * Drives the player rat. Update reads input, tilts the camera toward the floor ahead, runs the
 * use, jump and death timers and forwards use presses to the Trigger the rat stands in.
 * FixedUpdate finds the floor with a ring of rays, snaps the rat onto it and sets its velocity.
 * Both halves share zFactor, jumping, currentlyUsing and dying.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rat : MonoBehaviour
{
	public static Rat inst; 
	
	public Camera cam;
	public Transform transCamDummy;
	
	public float lookDistance = 1.0f;
	public float rotateSpeed = 180.0f;
	
	public float speedWalk = 3.5f;
	public float speedWalkSideways = 2.5f;
	public float speedWalkBackwards = 1.5f;
	
	public float jumpForce = 300.0f;
	public float jumpTime = 0.2f;
	public float slopeMax = 60.0f;
	public float walkSoundSeconds = 0.25f;
	
	public float dieSpeed = 0.2f;

	public AudioClip[] jumpClips;	
	public GameObject walkSoundClip;
	public GameObject jumpLandClip;
	
	public GameObject shit;
	
	string jumpButton = "Fire1";
	string useButton = "Fire2";
	
	public static float xFactor;
	public static float zFactor;
	
	public static bool onFloor;
	
	public static float globalFactor = 1.0f;
	
	public static Rigidbody rb;
	public static CapsuleCollider capsule;
	
	public static Trigger currentTrigger;
	public static float currentlyUsing;
	public static bool use;
	
	public static float dying;
	
	public static bool makeWalkSound = true;
	
	float shitTimer;
	
	Transform trans;
	bool jumping;
	float walkTimer;
	int cageLayerMask;
	float lastJumpTime;
	RatCamera ratCam;
	
	float currentY;
	
	float lifeTimeMax;
	
	float onFloorTimer;
	
	List<GameObject> shits = new List<GameObject>();
	
	void Start()
	{
		// Statics outlive scene loads, including the load of "dead" below, so each is reset here.
		zFactor = xFactor = currentlyUsing = dying = 0.0f;
		globalFactor = 1.0f;
		use = onFloor = false;
		currentTrigger = null;
		makeWalkSound = true;
	
		lifeTimeMax = Logic.allTime + 86400.0f * (5.0f + 3.0f * Random.value);
		
		inst = this;
		
		trans = transform;
		capsule = GetComponent<CapsuleCollider>();
		
		rb = GetComponent<Rigidbody>();
		
		cageLayerMask = 1 << LayerMask.NameToLayer("Cage");
		
		ratCam = cam.GetComponent<RatCamera>();
	}
	
	void Update()
	{
		if(Logic.allTime < lifeTimeMax)
		{
			dying = 0.0f;
			
			if(Input.GetKey(KeyCode.F12) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.RightShift))
			{
				Logic.allTime = lifeTimeMax + 0.01f;
			}
		}
		else
		{
			if(dying < 1.0f)
			{
				// Only on the first dying frame, while dying is still 0, is the active trigger
				// stopped.
				if(currentTrigger && dying == 0.0f)
				{
					currentTrigger.UseStop(ratCam);
					currentTrigger = null;
					currentlyUsing = 0.0f;
				}
				
				// With dieSpeed 0.2, dying reaches 1 after 5 seconds. Movement already stops at
				// 0.5, since factor subtracts twice dying.
				dying += Time.deltaTime * dieSpeed;
			}
		}
	
		if(dying >= 1.0f)
		{
			Application.LoadLevel("dead");
			return;
		}
		
		// floor height stuff
		RaycastHit hit;
		float yFactor = 0.0f;
		
		// yFactor becomes the change in floor height from under the rat to lookDistance ahead. It
		// is kept only if the camera dummy can see that spot, nothing covers it within 1 unit
		// above, and it slopes under 45°.
		if(Physics.Raycast(trans.position, -Vector3.up, out hit, capsule.height * 1.0f, cageLayerMask))
		{
			Vector3 origin = hit.point;
			
			if(Physics.SphereCast(trans.position + trans.forward * lookDistance + Vector3.up * 1.0f, capsule.radius, -Vector3.up, out hit, capsule.height * 0.5f + 2.0f, cageLayerMask))
			{
				Vector3 destination = hit.point;
				
				if(!Physics.Linecast(transCamDummy.position, destination + Vector3.up * 0.05f, cageLayerMask))
				{
					if(!Physics.Linecast(destination+ Vector3.up, destination + Vector3.up * 0.05f, cageLayerMask))
					if(Vector3.Angle(Vector3.up, hit.normal) < 45.0f)
					{
						yFactor = (destination-origin).y;
					}
				}
			}
		}
	
		// movement stuff
		
		float factor = Mathf.Clamp01(1.0f - currentlyUsing - dying*2.0f);
		
		zFactor = Input.GetAxis("Vertical") * factor;
		
		// Full forward input halves the turn rate. This RotateAround overload takes radians, hence
		// the Deg2Rad.
		float turn = Input.GetAxis("Horizontal") * (1.0f-Mathf.Abs(zFactor)*0.5f);
	 	trans.RotateAround(trans.up, turn * Time.deltaTime * rotateSpeed * Mathf.Deg2Rad * factor);
	
		// A press on the floor opens a jumpTime window, and holding the button within it keeps
		// pushing, so a longer hold jumps higher.
		if(Input.GetButtonDown(jumpButton) && currentlyUsing < 0.9f && onFloor)
		{
			lastJumpTime = Time.time + jumpTime;
			jumping = true;
		}
	
		if(Input.GetButton(jumpButton) && currentlyUsing < 0.9f && lastJumpTime > Time.time)
		{
			rb.AddForce((trans.up + trans.forward * 0.2f) * jumpForce * Time.deltaTime * factor);
		}
		else
		{
			jumping = false;
		}
		
		use = false;
		
		Logic.closedEyes = false;
		
		// Use runs every frame the button is held, so each Trigger.Use must tolerate repeat calls;
		// releasing calls UseStop once.
		if(Input.GetButtonUp(useButton) && dying == 0.0f)
		{
			if(currentTrigger)
			{
				currentTrigger.UseStop(ratCam);
			}
		}
		else
		if(Input.GetButton(useButton) && dying == 0.0f)
		{
			if(currentTrigger)
			{
				currentTrigger.Use(ratCam);
			}
			else
			{
				Logic.closedEyes = true;
			}
			
			use = true;
		}
		
		// currentlyUsing ramps up at 1 per second while the button is held and falls at the same
		// rate afterwards.
		currentlyUsing = Mathf.Clamp01(currentlyUsing + (use ? 1.0f : -1.0f) * Time.deltaTime);
		
		currentY = Mathf.MoveTowards(currentY, yFactor, 1.0f * Time.deltaTime);
		transCamDummy.LookAt(trans.position + trans.forward * lookDistance + trans.up * currentY);
	}
	
	void FixedUpdate()
	{
		int count = 24;
		
		Vector3 pos = trans.position;
		float height = capsule.height * 0.5f;
		float radius = capsule.radius - 0.01f;
		float margin = 0.02f;
		
		float minDistance = 1000.0f;
		
		if(onFloor)
		{
			onFloorTimer = Time.time;
		}
		onFloor = false;
		
		// cast to find floor
		RaycastHit hit;
		
		// Rays go down from 24 points just inside the capsule radius. Any cage hit flatter than
		// slopeMax counts as floor, and the shortest distance is kept.
		for(int i=0; i<count; i++)
		{
			float angle = 2.0f * Mathf.PI * i / count;
			
			Vector3 target = pos + Vector3.right * Mathf.Sin(angle) * radius + Vector3.forward * Mathf.Cos(angle) * radius;
			
			if(Physics.Raycast(target, Vector3.down, out hit, height + margin * 2.0f, cageLayerMask))
			{
				if(Vector3.Angle(hit.normal, Vector3.up) < slopeMax)
				{
					onFloor = true;
					
					if(hit.distance < minDistance)
					{
						minDistance = hit.distance;
					}
				}
			}
		}
		
		float disparity = minDistance - height - margin * 2.0f;

		if(onFloor && disparity > 0.0f)
		{
			onFloor = false;
		}		

		// While jumping, a found floor is ignored so the snap below can't cancel the take-off.
		if(jumping && onFloor)
		{
			onFloor = false;
		}
		else
		if(jumping && !onFloor)
		{
			jumping = false;
		}
		
		// backing to floor
		if(onFloor)
		{
			// disparity is at most zero here, so the rat is lifted: height 0.5 with a hit at 0.45
			// gives disparity −0.09 and a 0.09 lift.
			pos.y -= disparity;
			
			trans.position = pos;
			
			// The landing sound plays only after more than 0.3 s airborne and a fall faster than
			// 0.5; falling at 1.5 gives volume 0.5.
			if(onFloorTimer < Time.time-0.3f)
			{
				if(rb.velocity.y < -0.5f)
				{
					GameObject landing = Instantiate(jumpLandClip) as GameObject;
					landing.audio.volume = Mathf.Clamp01((-rb.velocity.y-0.5f)/2.0f);
				}
			}
			
			// On the floor, velocity is replaced rather than accumulated: it is zeroed, then set
			// to the walking velocity each step.
			rb.velocity = Vector3.zero;
			
			// Diagonal input is slowed: xFactor 1 and zFactor 1 give about 1.77 sideways and 2.47
			// forward. globalFactor 0 stops walking but not turning.
			Vector2 directionAbs = new Vector2(xFactor, zFactor).normalized;
			
			float xSpeed = xFactor * Mathf.Abs(directionAbs.x) * speedWalkSideways;
			float zSpeed = zFactor * Mathf.Abs(directionAbs.y) * (zFactor > 0.0f ? speedWalk : speedWalkBackwards);
			
			Vector3 force = new Vector3(xSpeed * globalFactor, 0.0f, zSpeed * globalFactor);
			
			rb.AddForce(trans.TransformDirection(force), ForceMode.VelocityChange);
			
			if(walkSoundClip)
			{
				if(xSpeed != 0.0f || zSpeed != 0.0f)
				{
					if(walkTimer < Time.time)
					{
						if(makeWalkSound && currentlyUsing < 0.05f)
						{
							Instantiate(walkSoundClip);
						}
						
						walkTimer = Time.time + walkSoundSeconds * (1.0f + currentlyUsing + dying*2.0f);
					}
				}
			}
		}
		else
		{
			Vector2 directionAbs = new Vector2(xFactor, zFactor).normalized;
			
			float xSpeed = xFactor * Mathf.Abs(directionAbs.x) * speedWalkSideways;
			float zSpeed = zFactor * Mathf.Abs(directionAbs.y) * (zFactor > 0.0f ? speedWalk : speedWalkBackwards);
			
			Vector3 force = new Vector3(xSpeed * globalFactor, 0.0f, zSpeed * globalFactor);
			
			rb.AddForce(trans.TransformDirection(force), ForceMode.Acceleration);
			
			// In the air the input still pushes as an acceleration, and the 2% damping per step keeps
			// that push from building up past about the walking speed.
			rb.velocity *= 0.98f;
		}
	}
	
	public void Shit()
	{
		// At most one dropping is made per 20 seconds, placed just behind the rat and kept in
		// shits for ShitClean.
		if(shitTimer < Time.time)
		{	
			shitTimer = Time.time + 20.0f;
			
			shits.Add(Instantiate(shit, trans.position - trans.forward * capsule.radius * 0.65f, Random.rotation) as GameObject);
		}
	}
	
	public void ShitClean()
	{
		if(shits.Count == 0)
		{
			return;
		}
		
		foreach(GameObject go in shits)
		{
			Destroy(go);
		}
	
		shits.Clear();
	}
}
