/*
 * Clears the rat's droppings while the rat stays in this trigger, except in light situation 3.
 */
using UnityEngine;

public class ToiletClean : MonoBehaviour
{
	void OnTriggerStay(Collider other)
	{
		if(Logic.currentLightSituation != 3 && other == Rat.inst.collider)
		{
			Rat.inst.ShitClean();
		}
	}
}
