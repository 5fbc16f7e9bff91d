// Stand-in for the ad service's AdvertisementManager: it only records whether ads show. No network,
// no account.
using UnityEngine;

public class AdvertisementManager : MonoBehaviour
{
	public bool adsShown { get; private set; }

	public void ShowAds()
	{
		adsShown = true;
	}

	public void HideAds()
	{
		adsShown = false;
	}
}
