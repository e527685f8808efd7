/*
 * Keeps an interstitial ad ready across scenes. The first instance becomes the static Instance,
 * and later instances destroy their own object. A load is requested at start, and again after each
 * show or failed load. ShowInterstitial waits in a coroutine until the loaded flag is set, then
 * shows the ad.
 */
using System.Collections;
using UnityEngine;

public class FacebookAdManager : MonoBehaviour {
  public string interstitialId;
  public static FacebookAdManager _instance = null;

  private AudienceNetwork.InterstitialAd interstitialAd;

  private bool isLoadedInterstitial;



  public static int adCount;

  public static FacebookAdManager Instance
  {
    get{return _instance;}
  }

  private void Awake ()

  {
    DontDestroyOnLoad(this);
    if (_instance == null)
    {
      _instance = this;
    }
    else
    {
      DestroyObject(gameObject);
    }
  }

  void Start () {
    
    RequestInterstitial();
  }

  private void RequestInterstitial() {
    // Counts every load request, including retries after failures, and is static, so it is shared
    // by all instances.
    adCount += 1;
    this.interstitialAd = new AudienceNetwork.InterstitialAd(interstitialId);
    this.interstitialAd.Register(this.gameObject);
    this.interstitialAd.InterstitialAdDidLoad = delegate() {
      Debug.Log("Interstitial ad loaded.");
      isLoadedInterstitial = true;
    };
    this.interstitialAd.InterstitialAdDidFailWithError = delegate(string error) {
      Debug.Log("Interstitial ad failed to load with error: " + error);
      this.RequestInterstitial();
    };
    this.interstitialAd.LoadAd();
  }

  public void ShowInterstitial()
  {
    // With no network the call does nothing, so no coroutine is left waiting.
    if(Application.internetReachability != NetworkReachability.NotReachable)
    {
      StartCoroutine(ShowInterstitialWhenLoaded());
    }
  }

  private IEnumerator ShowInterstitialWhenLoaded()
  {
    yield return new WaitUntil(()=> isLoadedInterstitial);
    yield return new WaitForSeconds(0.1f);
    if (isLoadedInterstitial)
    {
      isLoadedInterstitial = false;
      interstitialAd.Show();
      RequestInterstitial();
    }
  }

  void OnDestroy()
  {

    if (this.interstitialAd)
    {
      this.interstitialAd.Dispose();
    }

    Debug.Log("AdViewTest was destroyed!");
  }
}
