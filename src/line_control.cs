/*
 * Turns a one-finger drag into a bounce plane. Once the drag passes minPlaneSize, and only if
 * fewer than maxPlanes exist, a plane is spawned. On each move the plane is stretched, rotated and
 * given a power, and it is released for bouncing when the touch ends. Losing application focus
 * pauses the game by setting timeScale to 0, and the next touch resumes it.
 */
using UnityEngine;

public class line_control : MonoBehaviour
{
	private Vector3 startPoint, endPoint;
	private bool isDown;
	private bouncer curObj;
	public bool paused;

	public GameObject bounceObject;

	// Use this for initialization
	void Start ()
	{
		startPoint = Vector3.zero;
		endPoint = Vector3.zero;
		isDown = false;
	}

	void Update()
	{
		if (!paused)
		{
			if (CommandDown())
			{
				startPoint = GetPosition();
				isDown = true;
			}

			if (isDown && CommandMove())
			{
				endPoint = GetPosition();
				float mag = (endPoint - startPoint).magnitude;

				if (mag > main_game.Instance.minPlaneSize)
				{
					if (curObj == null)
					{
						// At the plane limit, the drag is dropped until the next touch.
						if (main_game.Instance.curPlanes < main_game.Instance.maxPlanes)
						{
							curObj = ((GameObject)Instantiate(bounceObject)).GetComponent<bouncer>();

							if (curObj != null)
							{
								Vector3 v = (startPoint + endPoint) * 0.5f;
								curObj.transform.position = v;
								curObj.bounceEnabled = false;
							}
						}
						else
							isDown = false;
					}
					else
					{
						// If a plane is used up while it is still being drawn, it is broken and
						// the drag ends.
						if (curObj.bounceLeft <= 0)
						{
							isDown = false;

							curObj.Broken();
							curObj = null;
						}
						else
						{
							// A longer drag keeps its direction but ends at maxPlaneSize. For
							// example, from (0,0) towards (6,8) with a maximum of 5, the end point
							// becomes (3,4).
							if (mag > main_game.Instance.maxPlaneSize)
							{
								mag = main_game.Instance.maxPlaneSize;

								Vector3 delta = Vector3.zero;

								delta.x = endPoint.x - startPoint.x;
								delta.y = endPoint.y - startPoint.y;
								delta.Normalize();

								endPoint = startPoint + delta * mag;
							}

							Vector3 pos = (startPoint + endPoint) / 2.0f;
							curObj.transform.position = pos;

							Vector3 scale = curObj.transform.localScale;
							// The plane's length follows the clamped drag through its x scale,
							// while the y and z scales stay as spawned.
							scale.x = mag;
							curObj.transform.localScale = scale;

							curObj.power = main_game.Instance.CalculatePower(mag);

							float angle = 0.0f;

							// Measuring from the leftmost point keeps the angle between -90 and 90
							// degrees, whichever way the finger moves.
							if (startPoint.x < endPoint.x)
								angle = Mathf.Atan2(endPoint.y - startPoint.y, endPoint.x - startPoint.x);
							else
								angle = Mathf.Atan2(startPoint.y - endPoint.y, startPoint.x - endPoint.x);
							// Rotate is relative, so only the change from the stored angle is
							// applied, in degrees.
							curObj.transform.Rotate(0, 0, Mathf.Rad2Deg * (angle - curObj.angle));
							curObj.angle = angle;

							// The normal is perpendicular to the segment and its y part is never
							// negative. For a segment between (0,0) and (4,3), in either order,
							// the normal is (-3,4).
							curObj.normal.y = Mathf.Abs(startPoint.x - endPoint.x);

							if (endPoint.x < startPoint.x)
								curObj.normal.x = endPoint.y - startPoint.y;
							else
								curObj.normal.x = startPoint.y - endPoint.y;
						}
					}
				}
			}

			if (CommandUp())
			{
				endPoint = GetPosition();
				// Release enables bouncing, which also starts the plane's lifetime countdown. The
				// reference is then cleared so the next touch draws a new plane.
				isDown = false;
				if (curObj)
					curObj.bounceEnabled = true;
				curObj = null;
			}
		}
		else
		{
			//Unpause if in the case that the phone times out
			if (CommandDown())
			{
				paused = false;
				Time.timeScale = 1.0f;
			}
		}
	}

	/// <summary>
	/// Losing focus freezes time, and Update then only watches for a touch to unpause.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			paused = true;
			Time.timeScale = 0.0f;
		}
	}

	/// <summary>
	/// The input helpers read only the first touch and return false when there is none. GetPosition
	/// is called only after one of them has found a touch.
	/// </summary>
	private bool CommandMove()
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
				return true;
		}
		return false;
	}

	private Vector3 GetPosition()
	{
		Vector3 v = Vector3.zero;

		v = Input.GetTouch(0).position;

		v = camera.ScreenToWorldPoint(v);
		v.z = 0.0f;

		return v;
	}

	private bool CommandDown()
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Began)
				return true;
		}
		return false;
	}

	private bool CommandUp()
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
				return true;
		}
		return false;
	}
}
