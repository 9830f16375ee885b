/*
 * Flags the player as in the goal while its box collider lies fully inside this exit's box
 * collider on x and y; z is not checked, and leaving the trigger clears the flag.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "Player")
		{
			Bounds goalBounds = GetComponent<BoxCollider>().bounds;
			Bounds playerBounds = other.GetComponent<BoxCollider>().bounds;
			if (playerBounds.min.x >= goalBounds.min.x && playerBounds.max.x <= goalBounds.max.x)
			{
				if (playerBounds.min.y >= goalBounds.min.y && playerBounds.max.y <= goalBounds.max.y)
				{
					Player.instance.inGoal = true;
				}
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			Player.instance.inGoal = false;
		}
	}
}
