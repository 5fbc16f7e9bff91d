using UnityEngine;

[RequireComponent(typeof(Rigidbody))]

public class coin : MonoBehaviour {
	private float lifetime;
	public float minLifetime;
	public float maxLifetime;

	// Use this for initialization
	void Start ()
	{
		// Each coin lives a random time between minLifetime and maxLifetime, then removes itself.
		lifetime = Random.Range(minLifetime, maxLifetime);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float d = Time.deltaTime;
		lifetime -= d;

		if (lifetime < 0.0f)
			Destroy(gameObject);
	}
}
