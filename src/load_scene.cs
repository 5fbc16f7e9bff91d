/*
 * Loads the scene named sceneName when the mouse is pressed on this object's collider.
 */
using UnityEngine;

public class load_scene : MonoBehaviour
{
	public string sceneName;

	void OnMouseDown()
	{
		Application.LoadLevel(sceneName);
	}
}
