/*
 * Runs app start-up through StartApp from the SceneTest base, then checks the account state in Rc,
 * the log lines from the ads and analytics services, and the requests Reception received. Failed
 * logins must leave Rc empty. Objects passed to EntryPoint.AppEntry.DestroyGameObject are
 * destroyed at once or after a delay.
 */
using System.Linq;
using Core;
using MMO.Client.Unity.Operations;
using UI;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void Start_LogsInWithStoredToken_InitsServices_RestoresLanguage()
    {
        // Set before StartApp so that start-up has a stored language to restore.
        PlayerPrefs.SetInt("language", (int)ELanguage.PL);
        StartApp();

        Assert.Equal("Alice", Rc.UserName);
        Assert.Equal(100, Rc.Golds);
        Assert.Equal(10, Rc.Money);
        Assert.Equal(new[] { 0, 1 }, Rc.Items.Select(i => i.vehicle_id.Value));
        Assert.Equal(ELanguage.PL, LocalizedText.Language);
        Assert.True(Logged("Advertisement.Initialize YOUR_UNITY_ADS_GAME_ID"));
        Assert.True(Logged("Analytics.SetUserId 100"));
        Assert.Contains(Reception.Received, r => r is Cl2Rc_Login.Request);
    }

    [Fact]
    public void Start_FailedLogin_IsReportedAndLeavesNoAccount()
    {
        StartApp("unknown-token");
        Assert.Null(Rc.UserName);
        Assert.True(Logged("Analytics.CustomEvent login {success=False, internet=ReachableViaLocalAreaNetwork, err=Failed}"));

        // A known token alone is not enough: with the second argument set to "nowhere", neither a
        // connection nor a user name remains.
        StartApp("alice-token", "nowhere");
        Assert.Null(Rc.Connection);
        Assert.Null(Rc.UserName);
    }

    [Fact]
    public void DestroyGameObject_RemovesNowOrAfterDelay()
    {
        StartApp();
        var now = new GameObject("now");
        var later = new GameObject("later");
        EntryPoint.AppEntry.DestroyGameObject(now);
        EntryPoint.AppEntry.DestroyGameObject(later, 1.0f);

        // Unity's == null is true for destroyed objects. After 0.1 s only the undelayed object is
        // gone, and the delayed one needs the further 1.0 s.
        EngineLoop.RunFrame(0.1f);
        Assert.True(now == null);
        Assert.False(later == null);
        EngineLoop.Run(1.0f);
        Assert.True(later == null);
    }
}
