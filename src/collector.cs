/*
 * A bucket that slides in from its side when activated and catches bounced collectables for
 * points. It slides back out when its random active time ends. A catch adds points to the shared
 * score, updates the score text, may launch a coin and briefly enlarges the bucket. Active() stays
 * true while the bucket is in place or still sliding, so Activate() refuses to restart it partway
 * through a cycle.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class collector : MonoBehaviour
{
	public GameObject coinObj;
	public float minCoinForce;
	public float maxCoinForce;
	public static int score = 0;
	public bool leftSide = false;
	public float moveSpeed;
	public float exitDistance;
	float distanceTravel;
	public float lifetime;
	public float activeTimeMin, activeTimeMax;
	bool eaten = false;
	float scaleMult = 1.0f;

	public bool Active()
	{
		if (lifetime > 0.0f)
			return true;
		if (distanceTravel > 0.0f)
			return true;
		return false;
	}
	public bool Activate()
	{
		if (Active())
			return false;
		lifetime = Random.Range(activeTimeMin, activeTimeMax);
		distanceTravel = exitDistance;
		return true;
	}

	void Start()
	{
		collider.isTrigger = true;
		eaten = false;
		scaleMult = 1.0f;
	}

	void OnTriggerEnter(Collider c)
	{
		fall_obj fo = c.gameObject.GetComponent<fall_obj>();

		// Only objects that have bounced off a plane at least once score. An object that has never
		// bounced is ignored here.
		if (fo && fo.collectable && fo.bounced)
		{
			score += fo.points;

			eaten = true;

			if (fo.points > 0 && coinObj != null)
				SpawnCoin(fo.points);

			main_game.Instance.scoreText.text = score.ToString();
			
			Destroy(fo.gameObject);
		}
	}

	void SpawnCoin(int i)
	{
		Vector3 pos = transform.position;
		pos.z += 1.0f;
		GameObject go = (GameObject)Instantiate(coinObj, pos, Quaternion.AngleAxis(Random.Range(0.0f, 7.0f), Vector3.forward));
		Vector2 f = Vector2.zero;

		// f.y is between 0 and 1 and f.x is 1 - f.y, negated on the right side. For f.y 0.3, f.x
		// is 0.7 on the left side or -0.7 on the right, so the coin flies up and away from its
		// side.
		f.y = Random.Range(0.0f, 1.0f);
		if (leftSide)
			f.x = (1.0f - f.y);
		else
			f.x = -1.0f + f.y;

		f *= Random.Range(minCoinForce, maxCoinForce);

		go.rigidbody.AddForce(f);
	}

	void Update()
	{
		float d = Time.deltaTime;
		if (eaten)
		{
			// The bucket grows at 2 per second until its scale passes 1.2. The next branch then
			// shrinks it at 4 per second and clamps the scale at exactly 1.
			if (scaleMult > 1.2f)
				eaten = false;
			else
			{
				scaleMult += d * 2.0f;

				Vector3 scale = Vector3.zero;

				scale.x = scale.y = scale.z = scaleMult;

				transform.localScale = scale;
			}
		}
		else if (scaleMult > 1.0f)
		{
			scaleMult -= d * 4.0f;
			if (scaleMult < 1.0f)
				scaleMult = 1.0f;

			Vector3 scale = Vector3.zero;

			scale.x = scale.y = scale.z = scaleMult;

			transform.localScale = scale;
		}

		if (distanceTravel > 0.0f)
		{
			float dist = d * moveSpeed;
			dist = (distanceTravel < dist) ? distanceTravel : dist;

			distanceTravel -= dist;

			Vector3 pos = transform.position;

			// While lifetime remains, the bucket moves away from its side (right when leftSide is
			// set). After the lifetime ends, it travels the same exitDistance back out.
			if (lifetime > 0.0f)
				pos.x += (leftSide) ? dist : -dist;
			else
				pos.x += (leftSide) ? -dist : dist;

			transform.position = pos;
		}
		else if (lifetime > 0.0f)
		{
			lifetime -= d;
			if (lifetime <= 0.0f)
			{
				distanceTravel = exitDistance;
				// The bucket stops counting as present once it starts leaving, not once it has
				// left.
				spawner.curBucket--;
			}
		}
	}
}
