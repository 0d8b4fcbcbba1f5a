// Stand-in for the ad service's show call: no ad network is reached here, so no ad is shown.
using UnityEngine;

public class GBNHZshow
{
	public static GBNHZshow Instance = new GBNHZshow();

	public void Show(string placement) { Debug.Log("Ad \"" + placement + "\" not shown: no ad network here"); }
}
