/*
 * Spawns the background-music prefab once and keeps it across scene loads. The static reference
 * stops later scenes from spawning it again.
 */
using UnityEngine;

public class game_init : MonoBehaviour
{
	static Object bgm_obj;

	public Object bgm_prefab;

	// Use this for initialization
	void Start ()
	{
		if (bgm_obj == null)
		{
			bgm_obj = Instantiate(bgm_prefab);
			DontDestroyOnLoad(bgm_obj);
		}
	}
}
