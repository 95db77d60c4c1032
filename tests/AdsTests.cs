/*
 * Exercises the ad manager through the engine stub. Each test builds or resets a scene, runs the
 * frame loop, and then checks three things: lines in EngineLoop.Log, PlayerPrefs values, and which
 * named dialog objects are active. Country-dependent consent is driven by StartIn. It answers a
 * single country lookup from a loopback TCP listener and points http_proxy at it, because the stub
 * WWW fetches only through a loopback proxy. Tests that need a fresh start call EngineLoop.Reset
 * and clear AdsManager.initialized before GameScene.Build. The other tests use the scene provided
 * by the SceneTest base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using OnePF;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsTests : SceneTest
{
    /// <summary>
    /// Counts log lines that contain the text rather than testing for presence. This lets
    /// Assert.Equal(1, ...) catch a network that started twice, as well as one that never started.
    /// </summary>
    int Count(string text) => EngineLoop.Log.Count(l => l.Contains(text));

    /// <summary>Starts the game with the country lookup answered on loopback through http_proxy.</summary>
    static GameScene StartIn(string country, string answerBody = null)
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint when
        // http_proxy is set below.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        // The listener accepts exactly one connection, reads the request once without parsing it,
        // writes one reply and stops. So each StartIn answers a single lookup, and a second
        // request would get no answer.
        Task.Run(() =>
        {
            using TcpClient client = server.AcceptTcpClient();
            var stream = client.GetStream();
            stream.Read(new byte[4096], 0, 4096);
            // By default the reply carries status success and the given countryCode. A non-null
            // answerBody replaces the whole JSON, as in the failure reply used for a private
            // range.
            string body = answerBody ?? "{\"status\":\"success\",\"countryCode\":\"" + country + "\"}";
            // Content-Length uses body.Length, which equals the byte count only because the body
            // is ASCII. "Connection: close" tells the client the response ends when the socket
            // closes.
            byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
            stream.Write(answer, 0, answer.Length);
            server.Stop();
        });
        // The proxy must be set before Build, because the stub WWW reads http_proxy in its
        // constructor. The finally block clears it afterwards, so later starts fail the lookup at
        // once and take the offline path.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
        try
        {
            EngineLoop.Reset();
            AdsManager.initialized = false;
            GameScene s = GameScene.Build();
            EngineLoop.Run(0.5f);
            return s;
        }
        finally { Environment.SetEnvironmentVariable("http_proxy", null); }
    }

    /// <summary>
    /// Returns the DialogBox of the first active object with that name, or null. A popup that
    /// exists but is inactive counts as absent, so Assert.Null(PopUp(...)) means nothing of that
    /// name is on screen.
    /// </summary>
    static DialogBox PopUp(string name) => EngineLoop.Objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<DialogBox>()).FirstOrDefault();

    [Fact]
    public void OfflineTheAdsStartAtOnceWithEveryNetwork()
    {
        // No http_proxy is set here, so the stub WWW fails the country lookup immediately. The
        // test then expects every network to start exactly once without asking.
        EngineLoop.Run(0.5f);
        Assert.True(Logged("Support service started for AdsManager version 1.0.6.6"));
        foreach (string started in new[] { "Unity Ads initialized 1234567", "Chartboost created", "AdMob banner Bottom loaded npa=0", "AdMob banner Top loaded", "AdMob interstitial loaded", "AdMob rewarded video loaded", "billingSupportedEvent" })
            Assert.Equal(1, Count(started));
    }

    [Fact]
    public void EmptyUnityAdsIdIsLoggedAndSkipped()
    {
        EngineLoop.Reset();
        AdsManager.initialized = false;
        GameScene s = GameScene.Build();
        // The id is emptied after Build but before the loop runs. This checks that the empty Unity
        // Ads id is reported while AdMob still initializes.
        s.ads.UnityAdsIDs = "";
        EngineLoop.Run(0.5f);
        Assert.True(Logged("Failed to initialize Unity Ads. Game ID is null or empty."));
        Assert.False(UnityEngine.Advertisements.Advertisement.isInitialized);
        Assert.True(Logged("AdMob initialized"));
    }

    [Fact]
    public void OutsideTheListedCountriesTheAdsStartWithoutAsking()
    {
        StartIn("US");
        Assert.Null(PopUp("AgePopUp"));
        Assert.Equal(1, Count("AdMob initialized"));
        // This start uses a fail-status reply with no countryCode. The test expects no age popup
        // and again exactly one AdMob start line.
        StartIn(null, "{\"status\":\"fail\",\"message\":\"private range\"}");
        Assert.Equal(1, Count("AdMob initialized"));
    }

    [Fact]
    public void UnderSixteenRefusesConsentOnThisStartAndTheNext()
    {
        // A listed country (DE) puts the age question under the HUD and holds AdMob back until it
        // is answered.
        GameScene s = StartIn("DE");
        DialogBox age = PopUp("AgePopUp");
        Assert.Equal(s.hud.transform, age.transform.parent);
        Assert.Equal("Are you under 16?", age.instructionText.text);
        Assert.Equal(0, Count("AdMob initialized"));
        // Answering yes to "under 16" stores UserConsent "false". The networks then start in
        // restricted mode, and the test expects four "npa=1" lines plus the Chartboost and Unity
        // Ads opt-out lines.
        age.positiveButton.onClick.Invoke();
        EngineLoop.Run(0.1f);
        Assert.Null(PopUp("AgePopUp"));
        Assert.Equal("false", PlayerPrefs.GetString("UserConsent"));
        Assert.Equal(1, Count("AdMob initialized"));
        Assert.Equal(4, Count("npa=1"));
        Assert.True(Logged("Chartboost restrict data collection True"));
        Assert.True(Logged("Unity Ads metadata gdpr consent=false"));

        // This simulates the next launch. The stored answers are written before Build, so the
        // manager reuses them and starts restricted again.
        EngineLoop.Reset();
        AdsManager.initialized = false;
        PlayerPrefs.SetString("UserConsent", "false");
        PlayerPrefs.SetString("ConsentReceived", "true");
        GameScene.Build();
        EngineLoop.Run(0.5f);
        Assert.Equal(4, Count("npa=1"));
        Assert.True(Logged("Unity Ads metadata gdpr consent=false"));
    }

    [Fact]
    public void NotUnderSixteenAsksForConsentAndStoresTheAnswer()
    {
        StartIn("GB");
        // Answering no to the age question leads to the Consent dialog. Accepting it stores "true"
        // under both keys, and banners load with npa=0.
        PopUp("AgePopUp").negativeButton.onClick.Invoke();
        EngineLoop.Run(0.1f);
        DialogBox consent = PopUp("Consent");
        consent.positiveButton.onClick.Invoke();
        EngineLoop.Run(0.1f);
        Assert.Equal("true", PlayerPrefs.GetString("UserConsent"));
        Assert.Equal("true", PlayerPrefs.GetString("ConsentReceived"));
        Assert.Equal(1, Count("AdMob initialized"));
        Assert.True(Logged("AdMob banner Top loaded npa=0"));
    }

    [Fact]
    public void PlacementsShowTheFirstNetworkInTheirOrderThenTheCustomAd()
    {
        EngineLoop.Run(0.5f);
        // Each placement is paired with the network expected to show for it, fixing the
        // per-placement network order.
        var expected = new (Action, string)[] {
            (scene.ads.OnLoading, "Unity Ads shown"), (scene.ads.OnHomeButton, "Unity Ads shown"), (scene.ads.OnNextButton, "Unity Ads shown"),
            (scene.ads.OnReplayButton, "AdMob interstitial shown"), (scene.ads.OnGamePause, "Unity Ads shown"), (scene.ads.OnGameFail, "Chartboost interstitial shown"),
            (scene.ads.OnGameComplete, "Unity Ads shown"), (scene.ads.OnMoreGames, "Chartboost interstitial shown"),
            (scene.ads.OnExitScreen, "Chartboost interstitial shown"), (scene.ads.OnSettingsScreen, "Chartboost interstitial shown") };
        foreach (var (placement, shown) in expected)
        {
            // The log is cleared before each placement, so Single finds exactly one "shown" line.
            // Splitting on " shown" drops any text after it, so for example "Unity Ads shown x"
            // compares as "Unity Ads shown".
            EngineLoop.Log.Clear();
            placement();
            Assert.Equal(shown, EngineLoop.Log.Single(l => l.Contains("shown")).Split(" shown")[0] + " shown");
        }

        // After a DE start the age question is still open and AdMob has not initialized. The home
        // placement is expected to fall through to the loaded custom ad.
        GameScene s = StartIn("DE");
        Sprite ad = new Sprite("HouseAd");
        s.ads.LoadCustomAds(new[] { ad }, new[] { "https://example.com/game" });
        s.ads.OnHomeButton();
        // `c &&` uses the engine's bool conversion, so objects without a CustomAd (null) are
        // skipped before their activeness is read.
        CustomAd custom = EngineLoop.Objects.Select(g => g.GetComponent<CustomAd>()).First(c => c && c.gameObject.activeInHierarchy);
        Assert.Equal(ad, custom.GetComponent<UnityEngine.UI.Image>().sprite);
        custom.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(Logged("OpenURL https://example.com/game"));
    }

    [Fact]
    public void RewardedVideosReportResultAndReward()
    {
        EngineLoop.Run(0.5f);
        var results = new List<(RewardVideoResults, RewardType, int)>();
        AdsManager.OnRewardedVideo record = (r, t, v) => results.Add((r, t, v));
        // The first call happens before subscribing, so its reward is not recorded. That is why
        // only the values 1, 2 and 3 from the later calls appear.
        scene.ads.ShowAdmobRewardedVideo(RewardType.Key, 1);
        scene.ads.OnRewardedVideoCallBack += record;
        scene.ads.ShowAdmobRewardedVideo(RewardType.Key, 1);
        scene.ads.ShowUnityAds_RewardedVideo(RewardType.Key, 2);
        scene.ads.ShowChartBoost_RewardedVideo(RewardType.Key, 3);
        scene.ads.OnRewardedVideoCallBack -= record;
        Assert.Equal(new[] { 1, 2, 3 }, results.Select(r => r.Item3));
        Assert.All(results, r => Assert.Equal((RewardVideoResults.Completed, RewardType.Key), (r.Item1, r.Item2)));
    }

    [Fact]
    public void BannersAndAnalyticsEvents()
    {
        EngineLoop.Run(0.5f);
        // Showing one banner is expected to hide the other, in both directions.
        scene.ads.ShowBannerBottom();
        Assert.True(Logged("AdMob banner Bottom shown"));
        Assert.True(Logged("AdMob banner Top hidden"));
        EngineLoop.Log.Clear();
        scene.ads.ShowBannerTop();
        Assert.True(Logged("AdMob banner Top shown"));
        Assert.True(Logged("AdMob banner Bottom hidden"));
        scene.ads.SetEventWithParam("Level", new Dictionary<string, object> { { "kills", 3 } });
        Assert.True(Logged("Analytics event Level kills=3"));
    }

    [Fact]
    public void RateUsAndRemoveAdsPopupsRecordTheirAnswer()
    {
        EngineLoop.Run(0.5f);
        scene.ads.ShowRateUsPopUp();
        DialogBox rate = PopUp("RateUsPopUp");
        Assert.Equal(scene.hud.transform, rate.transform.parent);
        // After the rate popup is accepted, asking for it again shows nothing, which shows the
        // answer is remembered.
        rate.positiveButton.onClick.Invoke();
        EngineLoop.Run(0.1f);
        scene.ads.ShowRateUsPopUp();
        Assert.Null(PopUp("RateUsPopUp"));

        scene.ads.ShowRemoveAdsPopUp();
        // Without PayForTests the purchase fails, and RemoveAds must stay unset.
        PopUp("RemoveAdsPopUp").positiveButton.onClick.Invoke();
        Assert.True(Logged("purchaseFailedEvent: Purchase of remove_ads not paid"));
        Assert.NotEqual("true", PlayerPrefs.GetString("RemoveAds"));
        EngineLoop.Run(0.1f);
        // Paying is switched on only inside try/finally, so a throwing call cannot leave purchases
        // paid for the tests that follow.
        OpenIAB.PayForTests(true);
        try
        {
            scene.ads.ShowRemoveAdsPopUp();
            PopUp("RemoveAdsPopUp").positiveButton.onClick.Invoke();
        }
        finally { OpenIAB.PayForTests(false); }
        Assert.Equal("true", PlayerPrefs.GetString("RemoveAds"));
        EngineLoop.Run(0.1f);
        EngineLoop.Log.Clear();
        // Once RemoveAds is bought, neither the popup nor any interstitial placement shows
        // anything.
        scene.ads.ShowRemoveAdsPopUp();
        scene.ads.OnLoading();
        scene.ads.OnGameFail();
        Assert.Null(PopUp("RemoveAdsPopUp"));
        Assert.DoesNotContain(EngineLoop.Log, l => l.Contains(" shown"));
    }

    [Fact]
    public void PurchaseReportsTheSkuOnlyWhenPaid()
    {
        EngineLoop.Run(0.5f);
        var bought = new List<string>();
        AdsManager.OnInappItemPurchase record = (ok, sku) => bought.Add(sku);
        scene.ads.OnItemPurchased += record;
        // This first purchase is unpaid and must not reach the callback, so only the second
        // "coins" is recorded.
        scene.ads.PurchaseProduct("coins");
        OpenIAB.PayForTests(true);
        try { scene.ads.PurchaseProduct("coins"); }
        finally { OpenIAB.PayForTests(false); }
        scene.ads.OnItemPurchased -= record;
        Assert.Equal(new[] { "coins" }, bought);
    }

    [Fact]
    public void ShowPopUpFormsShowOnlyTheGivenParts()
    {
        EngineLoop.Run(0.5f);
        // An empty negative label hides the negative button, and a missing sprite hides the image.
        // Popup A omits the instruction text as well.
        scene.ads.ShowPopUp("A", "Heading", "OK");
        scene.ads.ShowPopUp("B", "Heading", "OK", "", "Read this");
        scene.ads.ShowPopUp("C", "Heading", "OK", "Cancel", "Read this", new Sprite("Pic"));
        DialogBox a = PopUp("A"), b = PopUp("B"), c = PopUp("C");
        Assert.False(a.instructionText.gameObject.activeSelf || a.negativeButton.gameObject.activeSelf || a.displayImage.gameObject.activeSelf);
        Assert.True(b.instructionText.gameObject.activeSelf && !b.negativeButton.gameObject.activeSelf);
        Assert.True(c.negativeButton.gameObject.activeSelf && c.displayImage.gameObject.activeSelf);
        Assert.All(new[] { a, b, c }, box => Assert.Equal(scene.hud.transform, box.transform.parent));
    }

    [Fact]
    public void LoadSceneGoesThroughTheLoadingScreenAndTheManagerOutlivesIt()
    {
        EngineLoop.Run(0.5f);
        // Loading a scene goes through the loading placement first, so Unity Ads is shown before
        // the switch.
        scene.ads.LoadScene("Menu");
        Assert.True(Logged("Unity Ads shown"));
        EngineLoop.Run(0.1f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // The implicit bool conversion checks that the manager was not destroyed with the old
        // scene, while the HUD was.
        Assert.True(scene.ads);
        Assert.False(scene.hud);
        scene.ads.ShowPrivacyPolicy();
        Assert.True(Logged("OpenURL https://example.com/privacy"));
    }
}
