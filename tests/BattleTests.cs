/*
 * Exercises the battle HUD against the BattleServer from SceneTest.Battle, where avatar 1 is the
 * local player, avatar 2 is on its team and avatar 3 is on the other. Tests add, kill, retag or
 * remove avatars through the server, then read what the spectator camera, kill feed, scoreboard
 * and HP bar show. Rows flattens each scoreboard row into "name kills/deaths rank" so that whole
 * lists can be compared in order.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using MMO.Client.Unity.Items;
using MMO.Common;
using MMO.Common.World.Rules;
using UI;
using UnityEngine;
using Xunit;

public class BattleTests : SceneTest
{
    [Fact]
    public void GroupDeathUI_CyclesLivingTeammatesOtherThanLocal_Wrapping()
    {
        StartApp();
        Reception.AddToGroup("Alice", "Bob");
        var battle = Battle();
        battle.AddAvatar("Dan", 1, 0);
        // Eve is killed, so of the local player's living teammates only Bob and Dan can be
        // followed.
        battle.Kill(3, battle.AddAvatar("Eve", 1, 0));
        var camera = Add<Camera>().gameObject.AddComponent<Camera3d>();
        var ui = Add<GroupDeathUI>();
        Play();
        EngineLoop.RunFrame(0.05f);
        var avatars = Game.Instance.NetGame.Items[EItemType.Avatar].Values;
        // Maps the camera's followed object back to its avatar's name through each item's user
        // data.
        System.Func<string> followed = () => avatars.Single(a => ((ItemUserData)a.UserData).m_unityObject == camera.m_groupPlayer).Name;

        Assert.Equal("Bob", followed());
        // Next goes Bob to Dan, then wraps Dan to Bob; Prev from Bob wraps back to Dan.
        ui.OnNextPlayer_Click();
        Assert.Equal("Dan", followed());
        ui.OnNextPlayer_Click();
        Assert.Equal("Bob", followed());
        ui.OnPrevPlayer_Click();
        Assert.Equal("Dan", followed());
    }

    [Fact]
    public void KillList_LinePerKill_YouForLocalUser_LocalisedNames_GoneAfter2_5s()
    {
        StartApp();
        var battle = Battle();
        int bot = battle.AddAvatar("BOT.NAME_1", 2, 3, 0, true);
        var list = Wire(Add<KillList>());
        Play();
        EngineLoop.RunFrame(0.05f);

        // Avatar 1, the local player, kills avatar 3, then the bot kills avatar 1; the local
        // killer reads as You and the bot's key becomes its localised name.
        battle.Kill(1, 3);
        battle.Kill(bot, 1);
        Assert.Equal(new[] { "<size=40>You</size> <color=red> kills Carl</color>", "Iron Bot<color=red> kills Alice</color>" },
            list.GetComponentsInChildren<KillListElement>().Select(e => e.m_target.text));
        // Lines last about 2.5 s: both remain at 2.4 s and are gone by 2.6 s.
        EngineLoop.Run(2.4f);
        Assert.Equal(2, list.transform.childCount);
        EngineLoop.Run(0.2f);
        Assert.Equal(0, list.transform.childCount);
    }

    static string[] Rows(RectTransform list)
    {
        return list.GetComponentsInChildren<InGameTeamListElement>()
            .Select(r => r.m_name.text + " " + r.m_kills.text + "/" + r.m_death.text + " " + r.m_level.text).ToArray();
    }

    [Fact]
    public void Scoreboard_RowsByTeam_ResortByKills_FollowTeams_LeaveWithItem()
    {
        StartApp();
        var battle = Battle();
        battle.AddAvatar("Bot", 2, 0, 0, true);
        var board = Wire(Add<TeamListDlg>());
        Play();
        // Rows are added per avatar by hand; the bot added above gets no row, as the asserted
        // lists show.
        foreach (var item in Game.Instance.NetGame.Items[EItemType.Avatar].Values)
            board.OnConnectPlayer(item);
        Assert.Equal(new[] { "Alice 0/0 Private", "Bob 0/0 Recruit" }, Rows(board.m_myTeamList));
        Assert.Equal(new[] { "Carl 0/0 Sergeant" }, Rows(board.m_enamyTeamList));

        // Bob's kill lifts him above Alice, and Carl gains a death.
        battle.Kill(2, 3);
        Assert.Equal(new[] { "Bob 1/0 Recruit", "Alice 0/0 Private" }, Rows(board.m_myTeamList));
        Assert.Equal(new[] { "Carl 0/1 Sergeant" }, Rows(board.m_enamyTeamList));

        // Moving the local avatar to team 2 swaps the lists, so "my team" follows the local
        // player's team rather than a fixed team number.
        battle.SetProperties(1, new Dictionary<string, object> { { CTF.Property_ItemTeam, 2 } });
        Assert.Equal(new[] { "Alice 0/0 Private", "Carl 0/1 Sergeant" }, Rows(board.m_myTeamList));
        Assert.Equal(new[] { "Bob 1/0 Recruit" }, Rows(board.m_enamyTeamList));

        // Removing Bob's item drops his row, and flagging Carl as server AI drops his row after a
        // frame.
        battle.RemoveAvatar(2);
        battle.SetProperties(3, new Dictionary<string, object> { { ItemPropertiesName.ServerAi, true } });
        EngineLoop.RunFrame(0.05f);
        Assert.Equal(new[] { "Alice 0/0 Private" }, Rows(board.m_myTeamList));
        Assert.Empty(Rows(board.m_enamyTeamList));
    }

    [Fact]
    public void Scoreboard_WithoutEnemyTeam_OneList_ShowAndHideFade()
    {
        StartApp();
        var battle = Battle(false);
        battle.Kill(3, 2);
        battle.Kill(3, 2);
        var board = Wire(Add<TeamListDlg>());
        Play();
        foreach (var item in Game.Instance.NetGame.Items[EItemType.Avatar].Values)
            board.OnConnectPlayer(item);
        // Rows made after kills sort by them too.
        battle.Kill(1, 2);
        // Carl's 2 kills, Alice's 1 and Bob's 0 give this order.
        Assert.Equal(new[] { "Carl", "Alice", "Bob" }, Rows(board.m_myTeamList).Select(r => r.Split(' ')[0]));

        board.m_group.alpha = 0;
        board.Show(true);
        Assert.False(board.m_enamyTeam.gameObject.activeSelf);
        // The fade-in takes longer than 0.3 s and at most 0.6 s.
        EngineLoop.Run(0.3f);
        Assert.True(board.m_group.alpha < 1.0f);
        EngineLoop.Run(0.3f);
        Assert.Equal(1.0f, board.m_group.alpha);

        board.Show(false);
        EngineLoop.Run(0.6f);
        Assert.False(board.gameObject.activeSelf);

        // Hidden again before the fade-in ends.
        board.Show(true);
        EngineLoop.Run(0.1f);
        board.Show(false);
        EngineLoop.Run(0.6f);
        Assert.False(board.gameObject.activeSelf);
    }

    [Fact]
    public void HpBar_FullUntilLocalPlayer_ThenItsHpShare()
    {
        StartApp();
        Factory();
        var battle = new Servers.BattleServer("battle");
        int alice = battle.AddAvatar("Alice", 1, 0);
        Game.Instance.Init(new GameSettings { ServerAddress = "battle" });
        var bar = Wire(Add<LocalPlayerHpBar>());
        bar.m_progress.fillAmount = 0.2f;
        Play();
        EngineLoop.RunFrame(0.05f);
        // With no local avatar yet, the bar is forced full over the 0.2 set above.
        Assert.Equal(1.0f, bar.m_progress.fillAmount);

        battle.LocalAvatar = alice;
        // The game is initialised again so it picks up the local avatar just assigned.
        Game.Instance.Init(new GameSettings { ServerAddress = "battle" });
        battle.SetProperties(alice, new Dictionary<string, object> { { ItemPropertiesName.Hp, 1250 } });
        EngineLoop.RunFrame(0.05f);
        // 1250 hp fills the bar halfway, as a share of the avatar's maximum.
        Assert.Equal(0.5f, bar.m_progress.fillAmount);
    }
}
