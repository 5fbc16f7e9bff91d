using UnityEngine;

public class score_set : MonoBehaviour {

    public GUIText scoreText;

	// Use this for initialization
	void Start ()
    {
        // Reads the static score left by the finished game before it is reset at the next game
        // start.
        scoreText.text = collector.score.ToString();
	}
	
}
