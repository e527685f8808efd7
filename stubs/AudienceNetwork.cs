// Stand-in for the Audience Network ad SDK: a load succeeds at once, or fails once with failNextLoad if a test sets it.
using System;
using UnityEngine;

namespace AudienceNetwork
{
	public class InterstitialAd
	{
		public static string failNextLoad;
		public Action InterstitialAdDidLoad;
		public Action<string> InterstitialAdDidFailWithError;
		bool disposed;

		public InterstitialAd(string placementId)
		{
		}

		public static implicit operator bool(InterstitialAd ad) => ad is { disposed: false };

		public void Register(GameObject gameObject)
		{
		}

		public void LoadAd()
		{
			if (failNextLoad is string error)
			{
				failNextLoad = null;
				InterstitialAdDidFailWithError(error);
			}
			else
			{
				InterstitialAdDidLoad();
			}
		}

		public void Show() => Debug.Log("Interstitial ad shown.");

		public void Dispose()
		{
			disposed = true;
			Debug.Log("Interstitial ad disposed.");
		}
	}
}
