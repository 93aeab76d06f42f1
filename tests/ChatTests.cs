/*
 * Tests the chat window against the reception server. OpenChat logs in and shows a wired ChatView,
 * and Shown waits 0.2 s before reading the list, so lines from Reception or the server's echo have
 * time to appear. Each test checks which channel lines are displayed and which requests reached
 * the server.
 */
using System.Linq;
using MMO.Client.Unity.Operations;
using MMO.Common.Operations;
using Servers;
using UI.Social.Chat;
using UnityEngine;
using Xunit;

public class ChatTests : SceneTest
{
    ChatView OpenChat()
    {
        StartApp();
        var chat = Wire(Add<ChatView>());
        Play();
        EngineLoop.RunFrame(0.05f);
        return chat;
    }

    string[] Shown(ChatView chat)
    {
        EngineLoop.Run(0.2f);
        return chat.m_messagesList.GetComponentsInChildren<MessageView>().Select(m => m.Name + ": " + m.Message).ToArray();
    }

    [Fact]
    public void Chat_SentLineComesBackFromServerAndIsShown()
    {
        var chat = OpenChat();
        // Both channel buttons start disabled: the window is on the global channel and the account
        // has no clan.
        Assert.False(chat.m_globalChannel.interactable);
        Assert.False(chat.m_clanChannel.interactable);

        chat.m_input.text = "hello";
        chat.m_input.Submit();
        // Submitting clears the input, and the line shows up after the server sends it back.
        Assert.Equal("", chat.m_input.text);
        Assert.Equal(new[] { "Alice: hello" }, Shown(chat));
    }

    [Fact]
    public void Chat_IgnoresEmptyInput_BannedUserGetsNotice_OtherChannelsNotShown()
    {
        var chat = OpenChat();
        chat.m_input.Submit();
        Assert.Empty(Reception.Received.OfType<Cl2Rc_ChatMessage.Request>());

        Reception.SayPrivately("Bob", "Alice", "psst");
        Reception.Say("Bob", ReceptionServer.GlobalChannel, "hi all");
        // The private line is not listed while the global channel is open.
        Assert.Equal(new[] { "Bob: hi all" }, Shown(chat));

        // A ban length of 2 shows as 120 minutes in the notice below, so this argument counts
        // hours.
        Rc.TryBanChat(1, "Alice", "spam", 2, Rc.AccountId);
        chat.m_input.text = "let me talk";
        EngineLoop.PressKey(KeyCode.Return);
        // The notice has an empty sender, so Substring(2) cuts the ": " prefix that Shown adds.
        Assert.Equal("Chat is banned until " + System.DateTime.Now.AddMinutes(120).ToShortDateString(), Shown(chat).Last().Substring(2));
        // While the account is banned, the typed text is kept and nothing is sent.
        Assert.Equal("let me talk", chat.m_input.text);
        Assert.Empty(Reception.Received.OfType<Cl2Rc_ChatMessage.Request>());
    }

    [Fact]
    public void Chat_ClanChannelOnlyWithClan()
    {
        // The clan channel id is set before the window opens, which enables the clan button.
        Reception.Find("Alice").ClanChannelId = 7;
        var chat = OpenChat();
        Assert.True(chat.m_clanChannel.interactable);
        chat.OnPressClanChat();
        Reception.Say("Bob", 7, "clan news");
        Assert.Equal(new[] { "Bob: clan news" }, Shown(chat));
        Assert.True(chat.m_globalChannel.interactable);
    }

    [Fact]
    public void Chat_OpenPrivateChannel_ShowsHistoryMarksReadAndAddsToGroup()
    {
        var chat = OpenChat();
        int channel = Reception.SayPrivately("Bob", "Alice", "one");
        Reception.SayPrivately("Bob", "Alice", "two");
        // Unread lines put their channel into NotReadedMessages; opening it clears the set, and
        // its history survives the window being disabled and re-enabled.
        Assert.Contains(channel, Rc.NotReadedMessages);

        chat.OpenChannel(EChatMessageType.Private, channel, "Bob");
        Assert.Equal(new[] { "Bob: one", "Bob: two" }, Shown(chat));
        Assert.Empty(Rc.NotReadedMessages);
        Assert.Equal("Bob", chat.m_headerChatName.text);
        chat.gameObject.SetActive(false);
        chat.gameObject.SetActive(true);
        Assert.Equal(new[] { "Bob: one", "Bob: two" }, Shown(chat));

        chat.OnPressAddToGroup();
        // Empty group slots are null and are filtered out before the names are compared.
        Assert.Equal(new[] { "Alice", "Bob" }, Rc.Group.Members.Where(m => m != null).Select(m => m.name));
    }

    [Fact]
    public void Chat_NameMenu_InvitesAndTurnsTo()
    {
        var chat = OpenChat();
        Reception.Say("Bob", ReceptionServer.GlobalChannel, "hi");
        Shown(chat);
        chat.m_messagesList.GetComponentInChildren<MessageView>().OnPressName();
        Assert.True(chat.m_menu.gameObject.activeSelf);
        Assert.Equal("Bob", chat.m_menuUserName.text);

        chat.OnPressInviteToClan();
        Assert.Equal(Reception.Find("Bob").Id, Reception.Received.OfType<Cl2Rc_InviteToClan.Request>().Single().m_accountId);
        Assert.False(chat.m_menu.gameObject.activeSelf);
        chat.OnPressInviteToFriend();
        Assert.Equal(Reception.Find("Bob").Id, Reception.Received.OfType<Cl2Rc_TryAddFriend.Request>().Single().m_accountId);
        Assert.Equal(new[] { "Bob: hi", "System: !~/bot/tgmsg sending invite to: Bob", "System: Invitation sent: Bob" }, Shown(chat));

        chat.OnPressTurnTo();
        // Turn-to prefixes the input with the chosen name and a comma.
        Assert.Equal("Bob, ", chat.m_input.text);
    }
}
