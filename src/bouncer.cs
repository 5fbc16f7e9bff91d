/*
 * A drawn bounce plane that adds itself to the game's plane count while it exists. It blinks its
 * child renderer when its lifetime drops under one second or while a log is breaking it. It
 * destroys itself once it is broken by the log timer, by its lifetime running out, or by running
 * out of bounces after release.
 */
using UnityEngine;

public class bouncer : MonoBehaviour
{
	[HideInInspector]
	public float angle;
	[HideInInspector]
	public Vector2 normal;
	/// <summary>
	/// Seconds left before a resting log breaks the plane. The value -1 means no log, and fall_obj
	/// tests for that value.
	/// </summary>
	[HideInInspector]
	public float logged;

	void Start()
	{
		logged = -1.0f;
		broken = false;
		breaking = false;
		angle = 0.0f;

		main_game.Instance.curPlanes++;

		childRend = GetComponentInChildren<Renderer>();
	}

	void OnDestroy()
	{
		main_game.Instance.curPlanes--;
	}

	public bool bounceEnabled = false;
	public float lifetime;

	private bool breaking;
	private bool broken;
	public void Broken()
	{
		broken = true;
	}
	public int bounceLeft;

	public float power;
	public float upForce;

	private Renderer childRend;
	private float flashCounter = 0.0f;

	void Update()
	{
		float d = Time.deltaTime;

		if (logged >= 0.0f)
		{
			logged -= d;
			breaking = true;

			if (logged <= 0.0f)
				Broken();
		}

		if (bounceEnabled)
			lifetime -= d;
		if (childRend)
		{
			if (lifetime < 1.0f || breaking)
			{
				flashCounter += d;
				if (flashCounter > 0.05f)
				{
					childRend.enabled = !childRend.enabled;
					flashCounter = 0.0f;
				}
			}
		}

		// Used-up bounces only break a released plane. A plane a log is breaking is left to its
		// timer, but an expired lifetime breaks it in any case.
		if ((bounceLeft <= 0 && !breaking && bounceEnabled) ||
			lifetime < 0.0f)
			Broken();

		if (broken)
			Destroy(gameObject);
	}
}
