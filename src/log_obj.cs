/*
 * A log that falls with its own acceleration, capped at maxFallSpeed, until it collides with a
 * bouncer plane. On contact it starts the plane's break timer at logSeconds and hands itself to
 * physics gravity. Once the plane is destroyed, it turns gravity off and resumes its own fall at
 * the speed it had before.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]

public class log_obj : MonoBehaviour
{
	public float acceleration;
	public float maxFallSpeed;
	public float logSeconds;

	private Vector3 curSpeed;
	private bool stopped;

	[HideInInspector]
	public bouncer watch;

	void Start()
	{
		curSpeed = Vector3.zero;
		stopped = false;
		watch = null;
	}

	void OnDestroy()
	{
		spawner.curEnemy--;
	}

	void Update()
	{
		if (!stopped)
		{
			float d = Time.deltaTime;

			curSpeed.y += acceleration * d;

			if (-curSpeed.y > maxFallSpeed)
				curSpeed.y = -maxFallSpeed;

			Vector3 pos = transform.position;
			pos += curSpeed * d;

			transform.position = pos;
		}
		else
		{
			if (watch == null)
			{
				rigidbody.useGravity = false;
				stopped = false;
			}
		}
	}

	void OnCollisionEnter(Collision c)
	{
		bouncer b = c.collider.gameObject.GetComponent<bouncer>();

		if (b)
		{
			watch = b;
			b.logged = logSeconds;
			rigidbody.useGravity = true;
			stopped = true;
		}
	}
}
