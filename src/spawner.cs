/*
 * Spawns falling objects and activates collectors on two independent countdown timers driven by
 * Update. SpawnFish makes one weighted random pick across the fish and enemy pools, and each pool
 * takes part only while under its cap. SpawnBucket activates at most one collector per tick. The
 * static counters curBucket, curFish and curEnemy are reset in Start and raised here, so every
 * spawner and any other class share them.
 */
using UnityEngine;


public class spawner : MonoBehaviour
{
    public GameObject safetyNet;

	public collector[] collectorList;
	public float bucketSpawnRate;
	private float bucketTime;
	public int maxBucket;
	public static int curBucket;

	public float spawnEdgeOffset;
	public float minSpawnTime;
	public float maxSpawnTime;
	private float spawnTime;

	public int maxFish;
	public static int curFish;

	public int maxEnemy;
    public static int curEnemy;
	
	public object_chance[] fishes;
	public object_chance[] enemies;

	private int fishChance;
	private int enemyChance;

    public ParticleSystem[] psList;

	// Use this for initialization
	void Start ()
	{
		curBucket = 0;
		// Collectors already active at start count toward maxBucket.
		foreach (collector col in collectorList)
		{
			if(col.Active())
			{
				curBucket++;
			}
		}

		// The weight totals are fixed here, so changing a chance later does not change randMax.
		fishChance = 0;
		foreach(object_chance g in fishes)
		{
			fishChance += g.chance;
		}

		enemyChance = 0;
		foreach(object_chance h in enemies)
		{
			enemyChance += h.chance;
		}

		curFish = 0;
		curEnemy = 0;
		spawnTime = Random.Range(minSpawnTime, maxSpawnTime);
		bucketTime = bucketSpawnRate;
	}

	void SpawnFish()
	{
		int randMax;

		// check if spawnning is possible
		randMax = 0;
		if(curFish < maxFish)
		{
			randMax += fishChance;
		}

        // spawn enemy only when no safety net
		if(curEnemy < maxEnemy && safetyNet == null)
		{
			randMax += enemyChance;
		}

		// if spawnning possible, spawn
		if(randMax > 0)
		{
			int spawnID;
			GameObject toSpawn = null;

			spawnID = Random.Range(0,randMax);

			// pick which to spawn
			if(curFish < maxFish)
			{
				// The same spawnID carries into the enemy loop, so enemies own the values after
				// the fish total. Example: fish weights 2 and 3 plus enemy weight 4 give randMax
				// 9. A spawnID of 6 drops to 4 and then 1, so no fish is picked, and the enemy
				// loop takes 1 - 4 = -3 and picks the enemy.
				foreach (object_chance g in fishes)
				{
					spawnID -= g.chance;
					if(spawnID < 0)
					{
						toSpawn = g.go;
		                	break;
					}
				}
			}
            if (toSpawn == null && curEnemy < maxEnemy && safetyNet == null)
			{
				foreach(object_chance h in enemies)
				{
					spawnID -= h.chance;
					if(spawnID < 0)
					{
						toSpawn = h.go;
		                	break;
					}
				}
			}

			// spawn selected
			if(toSpawn != null)
			{
				Vector3 newPos = Vector3.zero;
				newPos.y = 17;
				newPos.x = Random.Range(main_game.Instance.leftBoundery + spawnEdgeOffset,main_game.Instance.rightBoundery - spawnEdgeOffset);

                GameObject newObj = (GameObject)Instantiate(toSpawn, newPos, Quaternion.identity);
                fall_obj newFallObj = newObj.GetComponent<fall_obj>();
                // Anything without a collectable fall_obj counts as an enemy. Points 1, 3 and 10
                // use psList entries 0 to 2, and any other value uses entry 3.
                if (newFallObj && newFallObj.collectable)
                {
                    curFish++;
                    if (newFallObj.points == 1)
                    {
                        newFallObj.SetPS(psList[0]);
                    }
                    else if (newFallObj.points == 3)
                    {
                        newFallObj.SetPS(psList[1]);
                    }
                    else if (newFallObj.points == 10)
                    {
                        newFallObj.SetPS(psList[2]);
                    }
                    else
                    {
                        newFallObj.SetPS(psList[3]);
                    }
                }
                else
                {
                    curEnemy++;
                }
			}
		}
	}

	void SpawnBucket()
	{
		if(curBucket < maxBucket)
		{
			int randID;
			bool success = false;

			// Starts at a random collector and walks through them, wrapping to index 0 at the end,
			// until one activates; that one is counted in curBucket.
			randID = Random.Range(0,collectorList.Length);

			// Each collector is tried at most once, starting from a random index.
			for(int i = collectorList.Length;i>0 && !success;i--)
			{
				success = collectorList[randID].Activate();
				randID++;
				if(randID >= collectorList.Length)
				{
					randID = 0;
				}

			}
			if(success)
				curBucket++;

		}
	}

	// Update is called once per frame
	void Update () {
		float dt;
		dt = Time.deltaTime;

		spawnTime -= dt;
		if(spawnTime <= 0)
		{
			SpawnFish();
		    spawnTime = Random.Range(minSpawnTime, maxSpawnTime);
		}

		bucketTime = bucketTime - dt;
		if(bucketTime <= 0)
		{
			SpawnBucket();
			bucketTime = bucketSpawnRate;
		}
	}


}
