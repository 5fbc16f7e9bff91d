/*
 * Makes this collider a trigger and stores its height as the level bottom that every fall_obj
 * checks.
 */
using UnityEngine;

public class bottom_end : MonoBehaviour
{
	void Start()
	{
		collider.isTrigger = true;
		fall_obj.endLevelHeight = transform.position.y;
	}
}
