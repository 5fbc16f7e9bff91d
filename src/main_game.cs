using UnityEngine;


/// <summary>
/// Pairs a prefab with its relative weight; spawner sums the weights of a list and picks one by a
/// random draw across that total.
/// </summary>
[System.Serializable]
public class object_chance
{
    public GameObject go;
    public int chance;
}

public class main_game : MonoBehaviour
{
	// singleton instance
	private static main_game	s_instance = null;
	public TextMesh				livesText;
	public TextMesh				scoreText;

	public int startLives;
	[HideInInspector] public float leftBoundery;
	public float rightBoundery;

	public int maxPlanes;
	[HideInInspector] public int curPlanes;
	public float minPlaneSize;
	public float maxPlaneSize;
	private float diffSize;
	public float minPlaneForceMult;
	public float maxPlaneForceMult;
	private float diffForce;
	public float superMult;

	// Z axis
	public static Vector3 ZAxis;

        // Upper right corner of map
        public static Vector2 topRight;

        // Lower left corner of map
        public static Vector2 bottomLeft;


        public static main_game Instance
        {
            get
            {
                return s_instance;
            }

            private set
            {
                s_instance = value;
            }
        }


	/// <summary>
	/// Keeps the first instance; a later duplicate destroys its whole GameObject, not just this
	/// component.
	/// </summary>
	void Awake()
	{
		// if another instance already exists, destroy this one
		if (Instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			// set the main instance to this one
			Instance = this;
		}
	}

	/// <summary>
	/// Maps a size linearly onto force, inverted: minPlaneSize gives minPlaneForceMult,
	/// maxPlaneSize gives maxPlaneForceMult. Example: sizes 1..3, forces 2..0.5, size 2 gives
	/// 0.5*1.5+0.5 = 1.25. Needs Start to have run and maxPlaneSize different from minPlaneSize,
	/// else it divides by zero.
	/// </summary>
	public float CalculatePower(float size)
	{
		float ret;
		ret = size - minPlaneSize;
		ret /= diffSize;
		ret = 1-ret;
		ret *= diffForce;
		ret += maxPlaneForceMult;

		return ret;
	}

	public void LoseLife()
	{
		// Keeps counting down past zero, so every later loss before the scene loads still triggers
		// the load.
		startLives--;
		livesText.text = startLives.ToString();
		if (startLives <= 0)
		{
                    // game over
			Application.LoadLevel( "result" );
		}
	}

	// Use this for initialization
	void Start ()
	{
            // Set up text start
        livesText.text = startLives.ToString();
        scoreText.text = "0";



        // Find corner values
        Vector3 cornerLoc = this.camera.ScreenToWorldPoint(Vector3.zero);
        bottomLeft.x = cornerLoc.x;
        bottomLeft.y = cornerLoc.y;
        leftBoundery = bottomLeft.x;
        // Screen space puts the origin at lower left, so width and height give the upper right
        // corner.
        cornerLoc.y = Screen.height;
        cornerLoc.x = Screen.width;
        cornerLoc.z = 0;
        cornerLoc = this.camera.ScreenToWorldPoint(cornerLoc);
        topRight.x = cornerLoc.x;
        topRight.y = cornerLoc.y;
            

        fall_obj.wallingDistance = 0.01f;
	diffSize = maxPlaneSize - minPlaneSize;
	diffForce = minPlaneForceMult - maxPlaneForceMult;

	curPlanes = 0;

    ZAxis = Vector3.zero;
	ZAxis.z = 1;
	
    // Score is static and survives scene loads, so it must be reset for each new game.
    collector.score = 0;
}

	// Update is called once per frame
	void Update ()
	{
	}
}
