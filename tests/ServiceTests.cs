/*
 * Checks advertising and analytics by reading the lines the ad and analytics calls write to
 * Debug.Lines; Shows keeps only the ad-display lines.
 */
using System.Linq;
using UnityEngine;
using Utils;
using Utils.Analytics;
using Xunit;

public class ServiceTests : SceneTest
{
    static string[] Shows()
    {
        return Debug.Lines.Where(l => l.StartsWith("InterstitialAd.Show") || l.StartsWith("Advertisement.Show")).ToArray();
    }

    [Fact]
    public void Ads_ShowByRemotePriority_CountsShows_WaitsStartDelay_SkipsVip()
    {
        // Set remotely before the app starts, this holds ads at start back for 2 s.
        RemoteSettings.Set("ADS_StartDelay", 2);
        StartApp();
        var ads = AdsManager.Instance;
        int noAds = ads.NoAdsCount;
        Assert.True(ads.IsReady());

        Assert.True(ads.Show());
        Assert.Equal(new[] { "InterstitialAd.Show YOUR_ADMOB_INTERSTITIAL_UNIT_ID" }, Shows());
        // Each show uses up one of NoAdsCount.
        Assert.Equal(noAds - 1, ads.NoAdsCount);
        Assert.Contains("Analytics.CustomEvent RequestShowAds {networkId=AdMob, language=English}", Debug.Lines);

        RemoteSettings.Set("ADS_UnityAds_Priority", 0);
        EngineLoop.Run(1.0f);
        // At about 1 s the start delay has not passed; by 2.1 s it has, and that show goes through
        // Advertisement.
        Assert.False(ads.ShowInStart());
        Assert.Single(Shows());
        EngineLoop.Run(1.1f);
        Assert.True(ads.ShowInStart());
        Assert.Equal("Advertisement.Show video", Shows().Last());

        Reception.GiveVip("Alice", 60);
        // For a VIP account Show still returns true but displays nothing, so the count stays at 2.
        Assert.True(ads.Show());
        Assert.Equal(2, Shows().Length);
    }

    [Fact]
    public void Analytics_EventGoesToEachService_TypedForFirebase()
    {
        AnalyticsManager.Instance.OnBuyHat("cap", 50, false, true);
        Assert.Contains("Analytics.CustomEvent BuyHat {name=cap, money=0, golds=50, vip=True}", Debug.Lines);
        Assert.Contains("Answers.LogCustom BuyHat {name=cap, money=0, golds=50, vip=True}", Debug.Lines);
        Assert.Contains("FirebaseAnalytics.LogEvent BuyHat {name=cap, money=0, golds=50, vip=1}", Debug.Lines);
    }

    [Fact]
    public void Analytics_ShownAdMilestonesFireOnceAndCountOnlyShownAds()
    {
        // Every third request (i = 0, 3, …, 27) is not shown, leaving 20 shown of 30; the
        // milestones at 5 and 20 each fire once.
        for (int i = 0; i < 30; i++)
            AnalyticsManager.Instance.OnRequestShowAds("AdMob", i % 3 != 0);
        Assert.Equal(new[] { "Analytics.CustomEvent show_ads_5 {language=English}", "Analytics.CustomEvent show_ads_20 {language=English}" },
            Debug.Lines.Where(l => l.StartsWith("Analytics.CustomEvent show_ads_")));
    }
}
