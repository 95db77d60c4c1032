/*
 * Runs one persistent manager for ad networks, consent, in-app billing, analytics events and
 * pop-up dialogs. Awake keeps the first instance, starts a coroutine that looks up the player's
 * country, and only then starts Unity Ads, Chartboost, AdMob and OpenIAB, either at once or after
 * a consent answer arrives through SetConsent. Game code then calls placement methods such as
 * OnNextButton, and each one tries the ad networks in a fixed order that differs by placement.
 * Rewarded videos from all three networks report back through one shared event, using the reward
 * type and amount stored when the video was requested.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using ChartboostSDK;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;
using System.Reflection;
using OnePF;

public class AdsManager : MonoBehaviour, AdsPlacement
{
    /// <summary>
    /// Value of the "npa" extra sent with every AdMob request; InitializeAdmob overwrites it from
    /// consentValue before any request is built.
    /// </summary>
    private int npa = 1;
    private string adsManagerVersion = "1.0.6.6";
    /// <summary>
    /// Set by the first instance to run Awake; any later instance destroys its own GameObject.
    /// </summary>
    public static AdsManager Instance;
    /// <summary>
    /// Shared by all three networks: the show methods store the type and amount, and the network
    /// callbacks read them back when they raise OnRewardedVideoCallBack.
    /// </summary>
    RewardVideoResults _rewardVideoResults;
    RewardType _rewardType;
    int _rewardValue;
    public GameObject CanvasObj;
    string countryCode;
    public string privacyPolicyLink;
    /// <summary>
    /// Kept as the string "true" or "false" because it is stored in PlayerPrefs and passed as-is to
    /// the Unity Ads GDPR metadata.
    /// </summary>
    public static string consentValue = "true";

    /// <summary>
    /// Set at the start of InitializeAds so that a later SetConsent call does not start the
    /// networks a second time.
    /// </summary>
    public static bool initialized = false;

    public bool TestMode = false;
    public DialogBox DialogBox;
    public DialogBox consentDialog;

    public GameObject Loading;

    //#######################Admob Intialisation######################################//
    [Header("Google Mobile Ads Ids")]
    [Tooltip("Please enter the Unity ID according to your plateform")]
    public string admobAppId;
    public string admobBannerId;
    public string admobInterstitialId;
    public string admobRewardBasedVideoAdId;

    private BannerView bannerViewBottom;
    private BannerView bannerViewTop;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Shared interstitial request, assigned only in RequestInterstitial; while it is null, the
    /// reload paths in the close handler and in ShowAdmobInterstetials do nothing.
    /// </summary>
    private AdRequest request;

    IEnumerator coroutine;
    private bool ageGate = false;

    internal string mediatedBanner;
    internal string mediatedInterstitial;
    internal string mediatedrewardedVideo;

    //#############################Unity Ads#############################//

    [Space(10)]

    [Header("Unity Ads Ids")]
    public string UnityAdsIDs = string.Empty;
    /// <summary>
    /// Placement used for rewarded videos; skippable videos use the default placement through the
    /// parameterless IsReady and Show calls.
    /// </summary>
    private string UnityAds_zoneID = "rewardedVideo";

    //#############################Ads#####################################//

    #region Ads Delegates
    
    public event OnRewardedVideo OnRewardedVideoCallBack;
    public event OnInappItemPurchase OnItemPurchased;

    public delegate void OnInappItemPurchase(bool _result, string _productID);
    public delegate void OnRewardedVideo(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward);

    #endregion

    /// <summary>
    /// GetCanvas returns this object, and every dialog, loading screen and custom ad is parented
    /// under it, so it must be set before any of them is shown.
    /// </summary>
    public void SetCanvas(GameObject _parent)
    {
        CanvasObj = _parent;
    }

    public GameObject GetCanvas()
    {
        return CanvasObj;
    }

    /// <summary>
    /// Creates the loading prefab, hands it the scene to load, and parents it under the canvas with
    /// worldPositionStays false so it keeps its prefab layout.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        GameObject _object = Instantiate(Loading);
        _object.GetComponent<Loading>().LoadScene(sceneName);
        _object.transform.SetParent(GetCanvas().transform, false);
    }

    public void LoadScene(int sceneIndex)
    {
        GameObject _object = Instantiate(Loading);
        _object.GetComponent<Loading>().LoadScene(sceneIndex);
        _object.transform.SetParent(GetCanvas().transform, false);
    }

    /// <summary>
    /// The link is trimmed first, so stray spaces typed into the inspector field do not end up in
    /// the opened URL.
    /// </summary>
    public void ShowPrivacyPolicy()
    {
        Application.OpenURL(privacyPolicyLink.Trim());
    }

    /// <summary>
    /// Duplicates destroy their GameObject, but the consent lookup and support start below are
    /// still called on them in this same Awake.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }

        // The stored answer is read before the consent check starts, so a returning player's
        // choice already applies when the networks are started.
        consentValue = PlayerPrefs.GetString("UserConsent", "true");

        StartCoroutine(CheckConsent());

        // This is called after the coroutine has started, so the country lookup is already running
        // when the support service is loaded.
        StartSupport();

    }

    /// <summary>
    /// Starts each network and then billing. The flag is set first so that a SetConsent call
    /// arriving later skips a second start.
    /// </summary>
    internal void InitializeAds()
    {
        initialized = true;
        InitilizeUnityAds();
        StartChartboost();
        InitializeAdmob();

        // Each sku is mapped to the same id for the Google store before OpenIAB.init runs; an
        // empty skus array maps nothing, and a null one throws here.
        for (int count = 0; count <= skus.Length - 1; count++)
        {
            OnePF.OpenIAB.mapSku(skus[count], OnePF.OpenIAB_Android.STORE_GOOGLE, skus[count]);
        }
        InitializeOpenIab();
    }

    /// <summary>
    /// Loads the named assembly by reflection, builds its type with the parameterless constructor,
    /// and calls StartService with this manager and the version string. The same type is also added
    /// as a component, so two separate instances exist. If the assembly is absent, Assembly.Load
    /// throws; if the type is absent, the null type throws on the next line.
    /// </summary>
    void StartSupport()
    {
        Assembly newassembly = Assembly.Load("SupportService");
        Type type = newassembly.GetType("SupportServices.Services");
        ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
        object obj = constructor.Invoke(new object[] { });
        MethodInfo method = type.GetMethod("StartService");
        // The argument order has to match the parameter list of StartService, or Invoke throws.
        object[] passPram = { this, adsManagerVersion };
        gameObject.AddComponent<SupportServices.Services>();
        object retVal = method.Invoke(obj, passPram);
    }

    /// <summary>
    /// These handlers are added here and removed in OnDisable, so the two lists must stay in step.
    /// </summary>
    void OnEnable()
    {
        // Listen to all imporatant events.
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;


    }

    void OnDisable()
    {
        // Remove all event handlers
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// Waits for the geolocation reply and then picks a Unity Ads id and runs the consent decision.
    /// These steps come after the yield, so no ad network starts before the reply arrives or the
    /// request fails.
    /// </summary>
    IEnumerator CheckConsent()
    {
        string getCountryCodeAPI = "http://ip-api.com/json/";

        WWW www = new WWW(getCountryCodeAPI);
        yield return www;

        if (!string.IsNullOrEmpty(www.text))
        {
            // For a reply containing "countryCode":"DE", the second piece starts with the three
            // characters ":" and then DE, so Substring(3, 2) gives "DE".
            string[] ipDetail = www.text.Split(new string[] { "countryCode" }, System.StringSplitOptions.RemoveEmptyEntries);
            // An answer without the field leaves the country unknown, and the ads still start.
            if (ipDetail.Length > 1 && ipDetail[1].Length >= 5)
                countryCode = ipDetail.GetValue(1).ToString().Substring(3, 2);
        }

        // A failed request leaves countryCode null, and StartConsent then takes its non-listed
        // branch and starts the ads without asking.
        SetAdvertisement();
        StartConsent();
    }


    /// <summary>
    /// For any of the 32 listed codes, the age pop-up is shown until a consent answer has been
    /// stored; every other code, null included, starts the networks at once.
    /// </summary>
    void StartConsent()
    {
        string[] countries = { "BE", "GR", "LT", "PT", "BG", "ES", "LU", "RO",
                               "CZ", "FR", "HU", "SI", "DK", "HR", "MT", "SK",
                               "DE", "IT", "NL", "FI", "EE", "CY", "AT", "SE",
                               "IE", "LV", "PL", "GB", "CH", "NO", "IS", "LI" };

        if (Array.IndexOf(countries, countryCode) >= 0)
        {
            // SetConsent sets this key to "true". Until then, InitializeAds runs only when
            // SetConsent is called.
            if (PlayerPrefs.GetString("ConsentReceived", "false") == "false")
            {
                AskConsent();
                Debug.Log("asking consent");
            }
            else
            {
                InitializeAds();
            }
        }
        else
        {
            InitializeAds();
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so count is 0 or 1 and the stored id
    /// replaces the inspector id on about half of all launches.
    /// </summary>
    void SetAdvertisement()
    {
        int count = UnityEngine.Random.Range(0, 2);
        if (count == 1)
        {
            // If the key has never been written, the default is returned and the inspector value
            // of UnityAdsIDs is kept.
            if (PlayerPrefs.GetString("UnityAdsIDs", "000000") != "000000")
            {
                UnityAdsIDs = PlayerPrefs.GetString("UnityAdsIDs");
            }
        }
    }

  
    /// <summary>
    /// No consent gives npa 1; consent, or any other stored value, gives npa 0. The value has to be
    /// set before the four requests below build their AdRequest objects.
    /// </summary>
    private void InitializeAdmob()
    {
        if (consentValue == "false")
        {
            npa = 1;
        }
        else
        {
            npa = 0;
        }

        string appId = admobAppId;

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        // Both banners are loaded here, but only the one passed to a Show call is made visible.
        RequestBannerBottom();
        RequestBannerTop();
        RequestInterstitial();
        RequestRewardedVideo();

    }

    /// <summary>
    /// TestMode replaces the inspector unit id with a fixed one. The AdRequest built here is a
    /// local variable, so the shared request field is not changed.
    /// </summary>
    private void RequestBannerBottom()
    {
        string adUnitId = admobBannerId;

        if (!TestMode)
        {
            bannerViewBottom = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        }
        else
        {
            bannerViewBottom = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.SmartBanner, AdPosition.Bottom); //Test only
        }

        AdRequest request = new AdRequest.Builder()
        .AddExtra("npa", npa.ToString())
            .Build();

        // Load the banner with the request.
        bannerViewBottom.LoadAd(request);
    }

    private void RequestBannerTop()
    {
        string adUnitId = admobBannerId;

        if (!TestMode)
        {
            bannerViewTop = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        }
        else
        {
            bannerViewTop = new BannerView("ca-app-pub-3940256099942544/6300978111", AdSize.SmartBanner, AdPosition.Top); //Test only
        }

        AdRequest request = new AdRequest.Builder()
        .AddExtra("npa", npa.ToString())
            .Build();

        // Load the banner with the request.
        bannerViewTop.LoadAd(request);
    }

    /// <summary>
    /// This is the only place the shared request field is assigned; the close and show paths later
    /// reuse it to reload the ad.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = admobInterstitialId;

        // Initialize an InterstitialAd.

        if (!TestMode)
            interstitial = new InterstitialAd(adUnitId);
        else
            interstitial = new InterstitialAd("ca-app-pub-3940256099942544/1033173712");//test only


        // Failure to load uses the same handler as closing, so a failed load starts another load
        // right away.
        interstitial.OnAdClosed += Interstitial_OnAdClosed;
        interstitial.OnAdFailedToLoad += Interstitial_OnAdClosed;
        interstitial.OnAdLoaded += Interstitial_OnAdLoaded;

        request = new AdRequest.Builder()
            .AddExtra("npa", npa.ToString())
            .Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    void Interstitial_OnAdLoaded(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Loads the next interstitial as soon as one closes, so HasInterstitial can become true again
    /// before the next placement call.
    /// </summary>
    void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
        if (request != null)
            interstitial.LoadAd(request);
    }

    /// <summary>
    /// Called once at startup and again from the close handler, so each finished video leads to a
    /// new load with a new request.
    /// </summary>
    private void RequestRewardedVideo()
    {
        string adUnitId = admobRewardBasedVideoAdId;

        AdRequest request = new AdRequest.Builder()
            .AddExtra("npa", npa.ToString())
            .Build();

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        // A shown video is spent: closing it loads the next one.
        rewardBasedVideo.OnAdClosed -= RewardBasedVideo_OnAdClosed;
        // Because the handler is removed first, calling this method repeatedly still leaves only
        // one close handler on the singleton.
        rewardBasedVideo.OnAdClosed += RewardBasedVideo_OnAdClosed;
        if (!TestMode)
            rewardBasedVideo.LoadAd(request, adUnitId);
        else
            rewardBasedVideo.LoadAd(request, "ca-app-pub-3940256099942544/5224354917"); // for testing
    }

    /// <summary>
    /// Showing one banner hides the other, so at most one of the two banners shown through these
    /// methods is visible at a time.
    /// </summary>
    public void ShowBannerBottom()
    {
        print("Show Banner");

        // Show the banner
        if (bannerViewBottom != null)
            bannerViewBottom.Show();

        HideBannerTop();
    }

    void HideBannerBottom()
    {
        if (bannerViewBottom != null)
        {
            // Hide the banner.
            bannerViewBottom.Hide();
        }
    }

    public void ShowBannerTop()
    {
        print("Show Banner");

        // Show the banner
        if (bannerViewTop != null)
            bannerViewTop.Show();

        HideBannerBottom();
    }

    void HideBannerTop()
    {
        if (bannerViewTop != null)
        {
            // Hide the banner.
            bannerViewTop.Hide();
        }
    }

    /// <summary>
    /// False both before RequestInterstitial has run and while a load is still pending.
    /// </summary>
    bool HasInterstitial()
    {
        if (interstitial == null)
            return false;
        else
            return interstitial.IsLoaded();
    }

    /// <summary>
    /// If no ad is loaded, a load is started and nothing is shown on this call.
    /// </summary>
    public void ShowAdmobInterstetials()
    {
        print("Show Admobe");
        if (interstitial == null)
        {
            print("Show Null");
            return;
        }

        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            print("Show Request");
            if (request != null)
                interstitial.LoadAd(request);
        }
    }

    /// <summary>
    /// If no video is loaded, the call returns without raising any callback, and the stored reward
    /// type and amount stay unchanged.
    /// </summary>
    public void ShowAdmobRewardedVideo(RewardType rewardType, int rewardAmount)
    {
        if (rewardBasedVideo == null)
        {
            return;

        }

        if (rewardBasedVideo.IsLoaded())
        {
            _rewardType = rewardType;
            _rewardValue = rewardAmount;

            // Removing before adding keeps one reward handler, however many times a video is
            // shown.
            rewardBasedVideo.OnAdRewarded -= RewardBasedVideo_OnAdRewarded;
            rewardBasedVideo.OnAdRewarded += RewardBasedVideo_OnAdRewarded;
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// AdMob results only ever reach the callback as Completed; a video closed without a reward
    /// raises no callback.
    /// </summary>
    void RewardBasedVideo_OnAdRewarded(object sender, Reward e)
    {
        _rewardVideoResults = RewardVideoResults.Completed;
        if (OnRewardedVideoCallBack != null)
        {
            OnRewardedVideoCallBack(_rewardVideoResults, _rewardType, _rewardValue);
        }
    }

    void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        RequestRewardedVideo();
    }

    /*Unity Ads */

    void InitilizeUnityAds()
    {
        string Ad_Id = null;
        Ad_Id = UnityAdsIDs;

        // The GDPR metadata is set before any of the checks below, so it is applied even when
        // initialization is skipped.
        MetaData gdprMetaData = new MetaData("gdpr");
        gdprMetaData.Set("consent", consentValue);
        Advertisement.SetMetaData(gdprMetaData);

        // Check for null or empty string Game ID
        if (string.IsNullOrEmpty(Ad_Id))
        {
            // An empty id, for example when neither the inspector nor the stored id has a value,
            // leaves Unity Ads uninitialized, and every Unity check below then returns false.
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
        }
        else if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
                Ad_Id, (TestMode ? "enabled" : "disabled")));
            // Both calls start the SDK; only the first passes the test flag.
            if (TestMode)
                Advertisement.Initialize(Ad_Id, TestMode);
            else
                Advertisement.Initialize(Ad_Id);
        }
    }

    /// <summary>
    /// Reports readiness of the default placement, which the placement methods treat as a skippable
    /// interstitial video.
    /// </summary>
    bool hasUnityAds_SkippableVideo()
    {
        if (!Advertisement.isInitialized)
        {
            return false;
        }
        return Advertisement.IsReady();
    }


    public bool hasUnityAds_RewardedVideo()
    {
        if (!Advertisement.isInitialized)
        {
            return false;
        }
        // Checks readiness of the rewarded placement named in UnityAds_zoneID.
        return Advertisement.IsReady(UnityAds_zoneID);
    }

    public void ShowUnitySkippable()
    {
        if (!Advertisement.isInitialized)
        {
            return;
        }

        Advertisement.Show();

    }


    /// <summary>
    /// Checks readiness once per frame until the default placement is ready, then shows it; it
    /// never stops waiting if no ad ever becomes ready.
    /// </summary>
    IEnumerator ShowAdWhenReady()
    {
        while (!Advertisement.IsReady())
            yield return null;

        //Play the ad
        Advertisement.Show();
    }


    /// <summary>
    /// The reward type and value are stored only when a video is actually shown; if it isn't ready,
    /// the call does nothing and no callback is raised.
    /// </summary>
    public void ShowUnityAds_RewardedVideo(RewardType rewardType, int valueOfReward)
    {
        if (!Advertisement.isInitialized)
        {
            return;
        }

        if (Advertisement.IsReady(UnityAds_zoneID))
        {
            _rewardValue = valueOfReward;
            _rewardType = rewardType;

            var options = new ShowOptions {resultCallback = HandleShowResult};

            Advertisement.Show(UnityAds_zoneID, options);
        }
    }

    /// <summary>
    /// Maps Unity's result to the shared enum; a value outside the three cases keeps the previous
    /// result in the callback.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.LogWarning("Video was completed.");
                _rewardVideoResults = RewardVideoResults.Completed;
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                _rewardVideoResults = RewardVideoResults.Skipped;
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                _rewardVideoResults = RewardVideoResults.Failed;
                break;
        }

        // The callback always receives the type and value stored by ShowUnityAds_RewardedVideo.
        if (OnRewardedVideoCallBack != null)
        {
            OnRewardedVideoCallBack(_rewardVideoResults, _rewardType, _rewardValue);
        }
    }

    /*chartboost*/

    [Space(10)]
    [Header("Chartboost")]
    public string chartboostAppID = string.Empty;
    public string chartboostAppSignature = string.Empty;
    bool autocache = true;

    /// <summary>
    /// Creates the SDK, turns on automatic caching, caches one interstitial, and sets data
    /// collection from consent. Handlers are added on every call, so this must run only once, which
    /// the initialized flag ensures.
    /// </summary>
    void StartChartboost()
    {
        Chartboost.CreateWithAppId(chartboostAppID, chartboostAppSignature);
        Chartboost.setAutoCacheAds(true);
        Chartboost.cacheInterstitial(CBLocation.Default);

        // Only the exact string "true" allows data collection; any other value restricts it.
        if (consentValue == "true")
        {
            Chartboost.restrictDataCollection(false);
        }
        else
        {
            Chartboost.restrictDataCollection(true);
        }

        // Dismissing, closing or failing to load an interstitial all cache a new one, so a new
        // interstitial is requested after each one is used or fails.
        Chartboost.didFailToLoadInterstitial += Chartboost_didFailToLoadInterstitial;
        //interstitial_event_handlers ---
        Chartboost.didCloseInterstitial += ClosedChartboostInterstitials;
        Chartboost.didDismissInterstitial += Chartboost_didDismissInterstitial;
        //rewardedvideo_event_handlers ---
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
       
    }

    private void Chartboost_didDismissInterstitial(CBLocation obj)
    {
        print("Chartboost_didDismissInterstitial");
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    private void Chartboost_didFailToLoadInterstitial(CBLocation arg1, CBImpressionError arg2)
    {
        print("Chartboost_didFailToLoadInterstitial");
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// Returns false until the SDK reports that it is initialized.
    /// </summary>
    bool hasChartBoostAds_Interstitial()
    {
        if (!Chartboost.isInitialized())
            return false;

        return Chartboost.hasInterstitial(CBLocation.Default);
    }

    public void ShowChartBoost_Interstitial()
    {
        if (!Chartboost.isInitialized())
        {
            return;
        }

        // Remove-ads is read from PlayerPrefs at show time, so a purchase stored mid-session takes
        // effect on the next call.
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        Chartboost.showInterstitial(CBLocation.Default);
    }


    bool hasChartBoostAds_RewardedVideo()
    {
        if (!Chartboost.isInitialized())
            return false;

        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Leaves the stored reward type and value unchanged, so the callback reports whatever the
    /// previous rewarded request stored.
    /// </summary>
    public void ShowChartBoost_RewardedVideo()
    {

        if (!Chartboost.isInitialized())
            return;

        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Stores the reward details before showing, because the Chartboost callbacks raise the shared
    /// event with these fields.
    /// </summary>
    public void ShowChartBoost_RewardedVideo(RewardType rewardType, int valueOfReward)
    {
        if (!Chartboost.isInitialized())
            return;

        _rewardValue = valueOfReward;
        _rewardType = rewardType;
        Chartboost.showRewardedVideo(CBLocation.Default);
    }

    void ClosedChartboostInterstitials(CBLocation location)
    {
        print("ClosedChartboostInterstitials");
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    /// <summary>
    /// Load failure is reported to listeners as Failed, using whatever reward type and value were
    /// stored last.
    /// </summary>
    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        if (OnRewardedVideoCallBack != null)
        {
            _rewardVideoResults = RewardVideoResults.Failed;

            OnRewardedVideoCallBack(_rewardVideoResults, _rewardType, _rewardValue);
        }
    }

    /// <summary>
    /// A dismiss is reported as Skipped; if the completion callback has also run, listeners receive
    /// both results.
    /// </summary>
    void didDismissRewardedVideo(CBLocation location)
    {
        if (OnRewardedVideoCallBack != null)
        {
            _rewardVideoResults = RewardVideoResults.Skipped;
            OnRewardedVideoCallBack(_rewardVideoResults, _rewardType, _rewardValue);
        }
    }

    void didCloseRewardedVideo(CBLocation location)
    {
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Caches the next video first, then reports Completed using the stored amount, not the reward
    /// value Chartboost passes in.
    /// </summary>
    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Chartboost.cacheRewardedVideo(CBLocation.Default);

        if (OnRewardedVideoCallBack != null)
        {
            _rewardVideoResults = RewardVideoResults.Completed;
            OnRewardedVideoCallBack(_rewardVideoResults, _rewardType, _rewardValue);
        }
    }


    /* Analytics */

    public void SetEvent(string EventName)
    {
        // Sends the event name to Unity Analytics with no extra data.
        Analytics.CustomEvent(EventName);
    }

    public void SetEventWithParam(string EventName, IDictionary<string, object> EventData)
    {
        Analytics.CustomEvent(EventName, EventData);
    }

    #region InApp
    public string base64Key;
    public string[] skus;

    /// <summary>
    /// Verifies purchases with the same public key for all three stores and searches the installing
    /// store first. Inventory is not checked at startup, and the timeouts are given in
    /// milliseconds: 20 * 1000 is 20 seconds.
    /// </summary>
    private void InitializeOpenIab()
    {
        var base64EncodedPublicKey = base64Key;

        var options = new Options();

        options.checkInventoryTimeoutMs = 20 * 1000;
        options.discoveryTimeoutMs = 10 * 1000;
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
        options.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
        options.storeKeys = new Dictionary<string, string>
        {
            { OpenIAB_Android.STORE_GOOGLE, base64EncodedPublicKey },
            { OpenIAB_Android.STORE_YANDEX, base64EncodedPublicKey },
            { OpenIAB_Android.STORE_SLIDEME, base64EncodedPublicKey }
        };


        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

        // Transmit options and start the service
        OpenIAB.init(options);
    }

    /// <summary>
    /// Purchases are made only after billingSupportedEvent has set _isInitialized; before that, the
    /// call does nothing and raises no event.
    /// </summary>
    public void PurchaseProduct(string sku)
    {
        if (_isInitialized)
        {
            OpenIAB.purchaseProduct(sku, string.Empty);
        }
    }

    /// <summary>
    /// Returns the same placeholder text for every sku.
    /// </summary>
    public string GetLocalizedPrice(string sku)
    {
        return "-- --";
    }

    bool _isInitialized = false;

    /// <summary>
    /// Billing support is the only signal that makes purchases possible.
    /// </summary>
    private void billingSupportedEvent()
    {
        _isInitialized = true;
        Debug.Log("billingSupportedEvent");
    }

    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    Inventory _inventory;

    /// <summary>
    /// A null inventory is logged, and the last stored inventory is kept.
    /// </summary>
    private void queryInventorySucceededEvent(Inventory inventory)
    {
        Debug.Log("queryInventorySucceededEvent: " + inventory);

        if (inventory != null)
        {
            _inventory = inventory;
        }
        else
        {
            Debug.Log("Query not Succeeded");
        }
    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("queryInventoryFailedEvent: " + error);
    }


    /// <summary>
    /// Passes true and the purchased sku to the subscribers of OnItemPurchased.
    /// </summary>
    private void purchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        OnItemPurchased(true, purchase.Sku);
    }

    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        Debug.Log("purchaseFailedEvent: " + errorMessage);
    }


    private void consumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    #endregion


    #region Dialogs

    /// <summary>
    /// Once RateUsClicked is stored as "true", the pop-up is never created again.
    /// </summary>
    public void ShowRateUsPopUp()
    {
        if (PlayerPrefs.GetString("RateUsClicked").Equals("true"))
        {
            Debug.Log("User has rated this app, No need to show this pop up any more");
            return;
        }
        DialogBox _box = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);

        _box.GetComponent<DialogBox>().SetPopUpDetails
                                             ("RateUsPopUp", "Will you Rate Us?", "Yes", "No",
                                               "You might have liked our game, tap on YES and give us a review.", null);
        _box.transform.SetParent(CanvasObj.transform, false);
    }

    public void ShowRemoveAdsPopUp()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            Debug.Log("Remove Ads has been purchased, No need to show this pop up any more");
            return;
        }
        DialogBox _box = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);

        _box.GetComponent<DialogBox>().SetPopUpDetails
                                            ("RemoveAdsPopUp", "Want to remove ads?", "Yes", "No",
                                              "Tap on YES and purchase REMOVE_ADS bundle to make your game free from ads.", null);
        _box.transform.SetParent(CanvasObj.transform, false);
    }

    /// <summary>
    /// The empty-string defaults choose the dialog overload. A call such as
    /// ShowPopUp("Info","Hi","OK","","Text") takes the first branch and gets a one-button dialog
    /// with text. Any call with empty instruction takes the second branch, and the negative button
    /// text is dropped.
    /// </summary>
    public void ShowPopUp(string popUpName, string heading, string positiveButtonText, string negativeButtonText = "", string instruction = "", Sprite image = null)
    {
        DialogBox _box = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);
        if (negativeButtonText == string.Empty && instruction != string.Empty)
        {
            _box.GetComponent<DialogBox>().SetPopUpDetails(popUpName, heading, positiveButtonText, instruction, image);
        }
        else if (instruction == string.Empty)
        {
            _box.GetComponent<DialogBox>().SetPopUpDetails(popUpName, heading, positiveButtonText, image);
        }
        else
        {
            _box.GetComponent<DialogBox>().SetPopUpDetails(popUpName, heading, positiveButtonText, negativeButtonText, instruction, image);
        }
        _box.transform.SetParent(CanvasObj.transform, false);
    }

    /// <summary>
    /// Starts consent by asking for age first; the age pop-up is created with the name "AgePopUp".
    /// </summary>
    public void AskConsent()
    {
        ShowAgePopUp();
    }

    /// <summary>
    /// The instance is renamed "Consent" because Instantiate would otherwise give it the prefab
    /// name followed by "(Clone)".
    /// </summary>
    public void ShowConsentPopup()
    {
        DialogBox _box = Instantiate(consentDialog, Vector3.zero, Quaternion.identity);
        _box.name = "Consent";
        _box.transform.SetParent(CanvasObj.transform, false);
    }

    void ShowAgePopUp()
    {
        DialogBox _box = Instantiate(DialogBox, Vector3.zero, Quaternion.identity);

        _box.GetComponent<DialogBox>().SetPopUpDetails("AgePopUp", "Age Verification", "Yes", "No",
                                              "Are you under 16?", null);
        _box.transform.SetParent(CanvasObj.transform, false);
    }


    /// <summary>
    /// Saves the answer and marks consent as received, so the next launch in a listed country
    /// starts the ads without asking again.
    /// </summary>
    public void SetConsent(bool _consent)
    {
        consentValue = _consent ? "true" : "false";
        PlayerPrefs.SetString("UserConsent", consentValue);
        PlayerPrefs.SetString("ConsentReceived", "true");

        Debug.Log("Consent Received");

        // Starts the networks only on the first answer; a later answer updates the stored value,
        // but networks already started keep the consent they were started with.
        if (!initialized)
        {
            InitializeAds();
            print("initializing Now");
        }
    }
    #endregion

    #region Logic

    /// <summary>
    /// Every placement returns early when remove-ads is stored, then shows the first ad that is
    /// ready. Here the order is Unity, then AdMob, then Chartboost, then custom ads.
    /// </summary>
    public void OnLoading()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (HasInterstitial())
            ShowAdmobInterstetials();
        else if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (HasCustomAd())
            ShowCustomAd();

    }

    public void OnHomeButton()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (HasInterstitial())
            ShowAdmobInterstetials();
        else if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (HasCustomAd())
            ShowCustomAd();

    }

    public void OnNextButton()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (HasInterstitial())
            ShowAdmobInterstetials();
        else if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (HasCustomAd())
            ShowCustomAd();

    }

    /// <summary>
    /// Replay tries AdMob before Unity, unlike loading, home and next, which try Unity first.
    /// </summary>
    public void OnReplayButton()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (HasInterstitial())
            ShowAdmobInterstetials();
        else if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (HasCustomAd())
            ShowCustomAd();

    }

    /// <summary>
    /// Pause and game complete try Chartboost before AdMob.
    /// </summary>
    public void OnGamePause()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (HasInterstitial())
            ShowAdmobInterstetials();
        else if (HasCustomAd())
            ShowCustomAd();

    }

    /// <summary>
    /// Failure tries Chartboost first, then Unity, then AdMob.
    /// </summary>
    public void OnGameFail()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (HasInterstitial())
            ShowAdmobInterstetials();
        else if (HasCustomAd())
            ShowCustomAd();

    }

    public void OnGameComplete()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (HasInterstitial())
            ShowAdmobInterstetials();
        else if (HasCustomAd())
            ShowCustomAd();

    }

    /// <summary>
    /// More games, exit and settings never show AdMob interstitials; they go from Chartboost to
    /// Unity to custom ads.
    /// </summary>
    public void OnMoreGames()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (HasCustomAd())
            ShowCustomAd();
    }

    public void OnExitScreen()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (HasCustomAd())
            ShowCustomAd();
    }

    public void OnSettingsScreen()
    {
        if (PlayerPrefs.GetString("RemoveAds").Equals("true"))
        {
            return;
        }
        if (hasChartBoostAds_Interstitial())
            ShowChartBoost_Interstitial();
        else if (hasUnityAds_SkippableVideo())
            ShowUnitySkippable();
        else if (HasCustomAd())
            ShowCustomAd();
    }
    #endregion

    #region CustomAds
    [Header("CustomAds")]
    [Space(10)]
    [Space(10)]
    public CustomAd customAdDialog;

    [HideInInspector]
    public Sprite[] allCustomAds;
    [HideInInspector]
    public string[] allCustomAdsLinks;

    #endregion

    /// <summary>
    /// Both arrays are stored as given, and the same random index reads from each, so the links
    /// array must be at least as long as the sprite array.
    /// </summary>
    public void LoadCustomAds(Sprite[] adSprites, string[] adsLinks)
    {
        allCustomAds = adSprites;
        allCustomAdsLinks = adsLinks;
    }

    /// <summary>
    /// Only reached after HasCustomAd has seen at least one sprite, so the random index has a valid
    /// range.
    /// </summary>
    void ShowCustomAd()
    {
        // With int bounds the upper bound is excluded: for 3 sprites the index is 0, 1 or 2.
        int rndm = UnityEngine.Random.Range(0, allCustomAds.Length);
        // A null sprite at the chosen index means no custom ad is shown on this call.
        if (allCustomAds[rndm] == null)
        {
            return;
        }
        CustomAd _box = Instantiate(customAdDialog, Vector3.zero, Quaternion.identity);

        _box.SetCustomAd(allCustomAdsLinks[rndm], allCustomAds[rndm]);
        _box.transform.SetParent(CanvasObj.transform, false);

    }

    /// <summary>
    /// Checks only the sprite array; the links array is not checked.
    /// </summary>
    bool HasCustomAd()
    {
        if (allCustomAds == null || allCustomAds.Length == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
