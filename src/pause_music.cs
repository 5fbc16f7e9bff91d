/*
 * Plays the attached AudioSource at start, pausing it whenever the application loses focus and
 * resuming it on regaining focus.
 */
using UnityEngine;

public class pause_music : MonoBehaviour
{
    private AudioSource as_bgm;

	// Use this for initialization
	void Start ()
    {
        as_bgm = GetComponent<AudioSource>();
        as_bgm.Play();
	}
	
	void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            as_bgm.Play();
        }
        else
        {
            as_bgm.Pause();
        }
	}
}
