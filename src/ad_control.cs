/*
 * Creates one advertisement manager from a prefab and keeps it across scene loads, because the
 * static reference is shared by every ad_control. Each ad_control then shows or hides ads using
 * its own hide_ad flag.
 */
using UnityEngine;

public class ad_control : MonoBehaviour
{
	static AdvertisementManager ad_obj;
	public Object ad_prefab;
	public bool hide_ad;

	// Use this for initialization
	void Start ()
	{
		if (ad_obj == null)
		{
			ad_obj = ((GameObject)Instantiate(ad_prefab)).GetComponent<AdvertisementManager>();
			DontDestroyOnLoad(ad_obj);
		}

		if (!hide_ad)
			ad_obj.ShowAds();
		else
			ad_obj.HideAds();
	}
}
