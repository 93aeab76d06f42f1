/*
 * Checks account UI against the reception server set up by SceneTest. Each test starts the app so
 * the logged-in account's balance, VIP time and name reach the views, then changes that state
 * through Reception. It then advances EngineLoop so the views' per-frame or timed checks pick the
 * change up. Later tests follow linking a device account through to choosing another account, and
 * stepping through mechs where saving needs VIP.
 */
using System.Linq;
using Core;
using MMO.Client.Unity.Operations;
using UI;
using UI.MechSetup;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : SceneTest
{
    [Fact]
    public void GoldView_ShowsBalance_ChangePopsUpSignedAndFades()
    {
        StartApp();
        // Wiring fills the pop-up label and audio fields; the money view below is left unwired, so
        // only its own Text is read.
        var golds = Wire(Add<GoldView>());
        var text = golds.gameObject.AddComponent<Text>();
        var money = Add<GoldView>();
        money.m_bIsMoney = true;
        money.gameObject.AddComponent<Text>();
        Play();
        // One frame lets both views pull the starting balance: 100 golds and 10 money, the values
        // the account was created with.
        EngineLoop.RunFrame(0.05f);
        Assert.Equal("100", text.text);
        Assert.Equal("10", money.GetComponent<Text>().text);
        Assert.False(golds.m_addAnim.gameObject.activeSelf);

        Reception.SetBalance("Alice", 130, 10);
        EngineLoop.RunFrame(0.05f);
        Assert.Equal("130", text.text);
        // 130 minus the earlier 100 gives the signed +30 in green with a sound; the pop-up is
        // hidden again after about a second.
        Assert.Equal("+30", golds.m_addAnim.text);
        Assert.Equal(Color.green, golds.m_addAnim.color);
        Assert.True(golds.m_audio.isPlaying);
        EngineLoop.Run(1.1f);
        Assert.False(golds.m_addAnim.gameObject.activeSelf);

        Reception.SetBalance("Alice", 90, 10);
        EngineLoop.RunFrame(0.05f);
        // A drop from 130 to 90 shows -40 in red.
        Assert.Equal("-40", golds.m_addAnim.text);
        Assert.Equal(Color.red, golds.m_addAnim.color);
    }

    [Fact]
    public void ShowIfVip_FollowsVipStatusEverySecond_OrTheReverse()
    {
        StartApp();
        var vip = Wire(Add<ShowIfVip>());
        var reverse = Wire(Add<ShowIfVip>());
        reverse.m_reverce = true;
        Play();
        Assert.False(vip.m_object.gameObject.activeSelf);
        Assert.True(reverse.m_object.gameObject.activeSelf);

        // VIP is polled about once a second: after 0.5 s the object is still hidden, and by 1.1 s
        // it has appeared while the reversed one has hidden.
        Reception.GiveVip("Alice", 3600);
        EngineLoop.Run(0.5f);
        Assert.False(vip.m_object.gameObject.activeSelf);
        EngineLoop.Run(0.6f);
        Assert.True(vip.m_object.gameObject.activeSelf);
        Assert.False(reverse.m_object.gameObject.activeSelf);
    }

    [Fact]
    public void Profile_ShowsVipTimeAndName_ChangeNamePanelOpensAndCloses()
    {
        StartApp();
        var dlg = Wire(Add<UserProfileDlg>());
        Play();
        EngineLoop.RunFrame(0.05f);
        Assert.Equal("No", dlg.m_vipTime.text);
        Assert.Equal("Alice", dlg.m_playerName.text);

        // 93784 s is 86400 + 7200 + 180 + 4, so the label shows 1d 2h 3m and drops the 4 seconds.
        Reception.GiveVip("Alice", 93784);
        EngineLoop.RunFrame(0.05f);
        Assert.Equal("1d 2h 3m", dlg.m_vipTime.text);

        dlg.OnPressChangeName();
        Assert.True(dlg.m_changeNameDlg.gameObject.activeSelf);
        dlg.OnPressChangeNameClose();
        Assert.False(dlg.m_changeNameDlg.gameObject.activeSelf);
    }

    [Fact]
    public void Profile_GooglePlayLink_FailedSignInDoesNothing_ChosenAccountIsLoadedNext()
    {
        StartApp();
        var dlg = Wire(Add<UserProfileDlg>());
        // Gives the account-list item prefab a Text child, which later carries the account name on
        // the spawned button.
        Add<Text>(dlg.m_accountListPref.transform);
        dlg.m_googleOk.gameObject.SetActive(false);
        dlg.m_selectAccountDlg.gameObject.SetActive(false);
        Play();

        // No device account id is set yet, so sign-in fails: no save/load request goes out and the
        // OK mark stays off.
        dlg.OnPressSynchGooglePlay();
        Assert.Empty(Reception.Received.OfType<Cl2Rc_TrySaveLoadAcc.Request>());
        Assert.False(dlg.m_googleOk.gameObject.activeSelf);

        Reception.Link("Bob", "g-1");
        GooglePlayGames.PlayGamesPlatform.DeviceAccountId = "g-1";
        // The device id now matches the one linked to Bob, so that id is sent as the token and the
        // account chooser opens.
        dlg.OnPressSynchGooglePlay();
        Assert.Equal("g-1", Reception.Received.OfType<Cl2Rc_TrySaveLoadAcc.Request>().Single().m_token);
        Assert.True(dlg.m_googleOk.gameObject.activeSelf);
        Assert.True(dlg.m_selectAccountDlg.gameObject.activeSelf);

        var button = dlg.m_accountsList.GetComponentInChildren<Button>();
        Assert.Equal("Bob", button.GetComponentInChildren<Text>().text);
        // Picking the account stores its access token, drops the reception connection and loads
        // the Start level, so the next start logs in as that account.
        button.onClick.Invoke();
        Assert.Equal("bob-token", PlayerPrefs.GetString("accessToken"));
        Assert.Null(Rc.Connection);
        Assert.Equal("Start", Application.loadedLevelName);
    }

    [Fact]
    public void Customize_SkipsHiddenMechsAndWraps_SavesOnlyForVip()
    {
        StartApp();
        Factory();
        LocalStorage.Instance.m_selectedMech = 1;
        var screen = Wire(Add<SelectCharacterScreen>());
        screen.m_buyGoldsDlg.gameObject.SetActive(false);
        var customize = Add<Customize>(screen.m_customizePanel);
        customize.m_owner = screen;
        Play();

        // From mech 1, Next lands on 3, skipping 2; Next from 3 wraps to 0, Prev from 0 wraps back
        // to 3, and Prev from 3 skips 2 to reach 1.
        customize.OnPressNextMech();
        Assert.Equal(3, screen.SelectedVehicle);
        customize.OnPressNextMech();
        Assert.Equal(0, screen.SelectedVehicle);
        customize.OnPressPrevMech();
        Assert.Equal(3, screen.SelectedVehicle);
        customize.OnPressPrevMech();
        Assert.Equal(1, screen.SelectedVehicle);
        // After four steps and one frame the pivot holds a single preview.
        EngineLoop.RunFrame(0.05f);
        Assert.Equal(1, screen.m_previewPivot.childCount);

        // Without VIP, saving opens the buy-golds dialog and the stored selection stays 0.
        customize.OnPressSave();
        Assert.True(screen.m_buyGoldsDlg.gameObject.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("selectedMech"));

        Reception.GiveVip("Alice", 60);
        customize.OnPressNextMech();
        customize.OnPressSave();
        Assert.Equal(3, PlayerPrefs.GetInt("selectedMech"));
        Assert.False(screen.m_customizePanel.gameObject.activeSelf);

        // With mech 0 hidden too, both wraps step on to the next visible mech.
        StaticDb.Instance.vehicle[0].show_in_game.Value = 0;
        // The finally puts mech 0's flag back even if an assert fails, so the shared static data
        // is left as it was.
        try
        {
            customize.OnPressNextMech();
            Assert.Equal(1, screen.SelectedVehicle);
            customize.OnPressPrevMech();
            Assert.Equal(3, screen.SelectedVehicle);
        }
        finally
        {
            StaticDb.Instance.vehicle[0].show_in_game.Value = 1;
        }
    }
}
