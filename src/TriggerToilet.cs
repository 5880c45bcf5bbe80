/*
 * Toilet zone: holding use asks the rat to leave a dropping, and the zone's sound rises while the
 * rat stands inside.
 */
using UnityEngine;

public class TriggerToilet : Trigger
{
	float volume;

	public override void Use (RatCamera cam)
	{
		base.Use (cam);
		
		Rat.inst.Shit();
	}
	
	public override void UseStop (RatCamera cam)
	{
		
	}	
	
	void Update()
	{
		if(Rat.currentTrigger == this && Rat.onFloor)
		{
			// Volume is capped at 0.25 unless use is held, and walk sounds are muted while the rat
			// is inside.
			volume = Mathf.Clamp(volume + Time.deltaTime*2.0f, 0.0f, Rat.use ? 1.0f : 0.25f);
			Rat.makeWalkSound = false;
		}
		else
		{
			volume = Mathf.Clamp01(volume - Time.deltaTime*5.0f);
			Rat.makeWalkSound = true;
		}
		
		audio.volume = volume;
	}
	
	public override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		
		
	}
}
