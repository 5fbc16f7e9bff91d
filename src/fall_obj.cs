/*
 * Moves a falling object by hand each frame instead of through physics forces. Its y speed changes
 * by acceleration, its speed is capped at maxSpeed, and its x direction reverses near the game's
 * side bounds. While it moves downward it casts rays ahead against layers 9 and 10, and a
 * collectable also casts two side rays. On a hit, a collectable reflects off a bouncer, or waits
 * on a plane held by a log until that plane is destroyed. An enemy instead breaks the bouncer or
 * sticks to the log. Dropping below endLevelHeight destroys the object and costs a life if it was
 * a collectable worth points.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]

public class fall_obj : MonoBehaviour
{
	public static float endLevelHeight;

	/// <summary>
	/// Margin kept from the side bounds and added to the ray hit distance. It is static, so it is
	/// shared by every fall_obj.
	/// </summary>
	public static float wallingDistance;

	private const float HalfPI = (Mathf.PI * 0.5f);
	public float acceleration;
	public float maxSpeed;
	private Vector2 curSpeed;

	private bool stopped;
	private bouncer watch;

	[HideInInspector]
	public bool bounced;

	public float curRot;
	[HideInInspector]
	public Ray ray;
	[HideInInspector]
	public RaycastHit rch;
	private LayerMask bounceMask;
	private Vector2 mySize;
	private ParticleSystem ps;

	public bool collectable = false;
	public int points;
	public bool enemy = false;

	public void SetPS(ParticleSystem p)
	{
		ps = p;
		ps.transform.position = transform.position;
		ps.Play();
	}

	void OnDestroy()
	{
		if (collectable)
			spawner.curFish--;
		if (enemy)
			spawner.curEnemy--;
	}

	void Start()
	{
		bounced = false;
		// Setting bits 9 and 10 means rays only hit colliders on layers 9 and 10.
		bounceMask.value = (1 << 9) | (1 << 10);

		if (collider)
		{
			Vector3 s = collider.bounds.size;
			mySize.x = s.x * 0.5f;
			// mySize.x is half the width, and mySize.y averages the half-width and half-height.
			// For example, a 2 by 1 box gives x 1 and y 0.75.
			mySize.y = (s.y + s.x) * 0.25f;
		}

		curRot = 0.0f;
		curSpeed = Vector2.zero;
		// The object starts moving up at 3 units per second, since Update adds curSpeed times
		// deltaTime to the position.
		curSpeed.y = 3.0f;

		if (enemy)
			collider.enabled = false;

		// Inverting FreezeRotationZ sets every other constraint flag, so the rigidbody can only
		// spin about Z.
		rigidbody.constraints = ~RigidbodyConstraints.FreezeRotationZ;
		stopped = false;
	}

	private void CollectStop(bouncer b)
	{
		// Also clearing FreezePositionY lets physics move the object vertically while it waits.
		// The plane to wait on is stored in watch.
		rigidbody.constraints = ~(RigidbodyConstraints.FreezeRotationZ | 
			 RigidbodyConstraints.FreezePositionY);
		stopped = true;

		curSpeed = Vector2.zero;
		watch = b;
	}

	void CollectableBounce()
	{
		bouncer b = rch.transform.gameObject.GetComponent<bouncer>();

		if (b)
		{
			// A plane with a log resting on it holds the object instead of bouncing it.
			if (b.logged != -1.0f)
				CollectStop(b);
			else
			{
				Vector2 v = curSpeed;
				Vector2 w = b.normal;

				v.Normalize();
				w.Normalize();

				// Reflects the unit velocity v about the plane normal w; negating the result below
				// gives the outgoing direction. For v (0,-1) and w (0,1), the reflection is
				// (0,-1), so the new speed is (0, power), which points up.
				Vector2 normalized = 2 * Vector3.Dot(v, w) * w - v;
				float power = curSpeed.magnitude * b.power;

				curSpeed = normalized * -power;

				// The bounce never sends the object downward, and the plane's upForce is then
				// added to the y speed.
				if (curSpeed.y < 0.0f)
					curSpeed.y = -curSpeed.y;

				curSpeed.y += b.upForce;

				// A plane that is still being drawn, and so not yet released, multiplies the
				// upward speed by superMult.
				if (!b.bounceEnabled)
					curSpeed.y *= main_game.Instance.superMult;

				bounced = true;
				// Each bounce uses up one of the plane's bounces, and a released plane breaks when
				// none are left.
				b.bounceLeft--;

				if (ps)
				{
					ps.transform.position = transform.position;
					ps.Play();
				}
			}
		}
		else
		{
			log_obj lo = rch.transform.gameObject.GetComponent<log_obj>();

			if (lo)
				CollectStop(lo.watch);
		}
	}

	void EnemyBounce()
	{
		bouncer b = rch.transform.gameObject.GetComponent<bouncer>();

		if (b)
		{
			b.Broken();
		}
		else
		{
			log_obj lo = rch.transform.gameObject.GetComponent<log_obj>();

			if (lo)
			{
				// The enemy is parented to the log so it rides along with it. Destroying this
				// component runs OnDestroy, which lowers the enemy count.
				transform.parent = lo.transform;
				Destroy(this);
			}
		}
	}

	void Update()
	{
		// A destroyed plane compares equal to null, so the object starts falling again and regains
		// its original constraints.
		if (stopped && watch == null)
		{
			stopped = false;
			
			rigidbody.constraints = ~RigidbodyConstraints.FreezeRotationZ;
		}

		if (!stopped)
		{
			float d = Time.deltaTime;

			curSpeed.y += acceleration * d;

			Vector3 dir = Vector3.zero;

			// Only the sign of the x speed matters for the wall checks, and normalizing leaves -1,
			// 0 or 1.
			dir.x = curSpeed.x;

			dir.Normalize();

			if (dir.x != 0.0f)
			{
				if (dir.x > 0.0f)
				{
					// The x speed reverses once the object's edge plus wallingDistance would pass
					// the right bound.
					if (transform.position.x + mySize.x + wallingDistance > main_game.Instance.rightBoundery)
						curSpeed.x *= -1.0f;
				}
				else
				{
					if (transform.position.x - mySize.x - wallingDistance < main_game.Instance.leftBoundery)
						curSpeed.x *= -1.0f;
				}
			}

			if (curSpeed.y < 0.0f)
			{
				if (!stopped)
				{
					dir.x = curSpeed.x;
					dir.y = curSpeed.y;
					dir.Normalize();
				}
				else
				{
					dir.y = -1.0f;
				}

				ray.origin = transform.position;
				ray.direction = dir;
				bool hitObj = false;

				// The ray reaches as far as the speed magnitude, but only hits closer than
				// wallingDistance plus mySize.y count.
				if (Physics.Raycast(ray, out rch, curSpeed.magnitude, bounceMask) && rch.distance < (wallingDistance + mySize.y))
					hitObj = true;

				if (collectable && !hitObj)
				{
					// ax is the cross product of the direction with main_game.ZAxis. The side rays
					// start mySize.y to each side of the centre, and any side hit also pushes the
					// body along the hit normal so it tilts.
					Vector3 ax = Vector3.Cross(dir, main_game.ZAxis);
					ray.origin += ax * mySize.y;
					if (!hitObj && Physics.Raycast(ray, out rch, curSpeed.magnitude, bounceMask) && rch.distance < (wallingDistance + mySize.y))
					{
						hitObj = true;
						rigidbody.AddForceAtPosition(rch.normal * curSpeed.magnitude, ray.origin);
					}
					// Subtracting twice the offset moves the ray origin from one side of the
					// centre to the other.
					ray.origin -= ax * mySize.y * 2.0f;
					if (!hitObj && Physics.Raycast(ray, out rch, curSpeed.magnitude, bounceMask) && rch.distance < (wallingDistance + mySize.y))
					{
						hitObj = true;
						rigidbody.AddForceAtPosition(rch.normal * curSpeed.magnitude, ray.origin);
					}
				}

				if (hitObj)
				{
					if (collectable)
						CollectableBounce();
					else if (enemy)
						EnemyBounce();
				}
			}

			if (curSpeed.magnitude > maxSpeed)
			{
				curSpeed.Normalize();
				curSpeed *= maxSpeed;
			}

			if (curSpeed.magnitude > 0.0f)
			{
				Vector3 pos = transform.position;
				Vector3 dirxyz = Vector3.zero;
				dirxyz.x = curSpeed.x;
				dirxyz.y = curSpeed.y;

				pos += d * dirxyz;

				// An object below the level bottom is destroyed, and a collectable worth points
				// also costs a life. The new position is still written this frame.
				if (pos.y < endLevelHeight)
				{
					if (collectable && points > 0)
						main_game.Instance.LoseLife();

					Destroy(gameObject);
				}
				else
				{
					if (pos.x > main_game.Instance.rightBoundery)
						pos.x = main_game.Instance.rightBoundery;
					else if (pos.x < main_game.Instance.leftBoundery)
						pos.x = main_game.Instance.leftBoundery;
				}

				transform.position = pos;
			}
		}
	}
}
