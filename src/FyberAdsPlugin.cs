using Fyber;
using UnityEngine;

/// <summary>
/// Scene singleton over the Fyber ads SDK. One video at a time is requested and kept until it is shown.
/// </summary>
public class FyberAdsPlugin : MonoBehaviour
{
	private static FyberAdsPlugin instance;

	private bool videoPreloaded;
	private string lastRequestedPlacement;

	public static FyberAdsPlugin Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(FyberAdsPlugin)) as FyberAdsPlugin;
			}
			return instance;
		}
	}

	public void Init()
	{
		AdNetwork.Start();
	}

	/// <summary>
	/// onResult (may be null) tells whether a video came.
	/// </summary>
	public void RequestVideoAd(string placement, ActionDelegate<bool> onResult = null)
	{
		lastRequestedPlacement = placement;
		AdNetwork.RequestVideo(placement, delegate(bool available)
		{
			videoPreloaded = available;
			if(onResult != null)
			{
				onResult(available);
			}
		});
	}

	public bool IsVideoAdPreloaded()
	{
		return videoPreloaded;
	}

	public void ShowInterstitial(string placement)
	{
		AdNetwork.ShowInterstitial(placement);
	}

	public void ShowVideoAd(string placement)
	{
		ShowVideo(placement, null);
	}

	/// <summary>
	/// Shows the preloaded video at the placement it was requested for; onClosed tells whether it was watched to the end.
	/// </summary>
	public void ShowLastRequestedVideoAd(ActionDelegate<bool> onClosed)
	{
		ShowVideo(lastRequestedPlacement, onClosed);
	}

	private void ShowVideo(string placement, ActionDelegate<bool> onClosed)
	{
		videoPreloaded = false;
		AdNetwork.ShowVideo(placement, delegate(bool watched)
		{
			if(onClosed != null)
			{
				onClosed(watched);
			}
		});
	}
}
