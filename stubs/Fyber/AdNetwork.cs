// Stand-in for the Fyber ads SDK: a requested video becomes available; showing an ad logs its placement
// and a video is reported watched.
using System;
using UnityEngine;

namespace Fyber
{
	public static class AdNetwork
	{
		public static void Start()
		{
			Debug.Log("Fyber: started");
		}

		public static void RequestVideo(string placement, Action<bool> onAvailable)
		{
			Debug.Log("Fyber: video available for " + placement);
			onAvailable(true);
		}

		public static void ShowVideo(string placement, Action<bool> onClosed)
		{
			Debug.Log("Fyber: video shown at " + placement);
			onClosed(true);
		}

		public static void ShowInterstitial(string placement)
		{
			Debug.Log("Fyber: interstitial shown at " + placement);
		}
	}
}
