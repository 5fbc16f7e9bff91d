/*
 * Quits the application when the mouse is pressed on this object's collider.
 */
using UnityEngine;

public class Exit : MonoBehaviour {
	void OnMouseDown()
	{
		Application.Quit();
	}
}
