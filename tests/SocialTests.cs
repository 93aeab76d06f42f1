/*
 * Covers group chat previews, the chat ban dialog, the unread mark and the group panel, changing
 * state through the reception server and advancing EngineLoop for timed fades and polls.
 * OpenInGameChat points m_chat at the wired ChatView's object and hides it. The in-game chat
 * therefore starts closed, and group lines go to the previews.
 */
using System.Linq;
using MMO.Client.Unity.Operations;
using MMO.Common.Operations;
using UI.Group;
using UI.Social.Chat;
using UnityEngine;
using Xunit;

public class SocialTests : SceneTest
{
    InGameChat OpenInGameChat()
    {
        var chat = Wire(Add<InGameChat>());
        chat.m_chat = chat.m_chatView.gameObject;
        chat.m_chat.SetActive(false);
        Play();
        EngineLoop.RunFrame(0.05f);
        return chat;
    }

    [Fact]
    public void InGameChat_PreviewsGroupLinesWhileClosed_ReusesHiddenPreviews_ButtonToggles()
    {
        StartApp();
        Reception.AddToGroup("Alice", "Bob");
        var chat = OpenInGameChat();
        int group = Rc.Group.ChatId;
        Assert.True(chat.m_chatButton.activeSelf);
        Reception.SayPrivately("Bob", "Alice", "psst");
        // Private lines are not previewed, only lines in the group's chat channel.
        Assert.Equal(0, chat.m_tempMessagesContent.childCount);

        Reception.Say("Bob", group, "go left");
        var preview = chat.m_tempMessagesContent.GetComponentInChildren<InGameMessageView>();
        Assert.Equal("Bob", preview.Name);
        Assert.Equal("go left", preview.Message);
        // Previews hide after about 5 s.
        EngineLoop.Run(5.1f);
        Assert.False(preview.gameObject.activeSelf);

        Reception.Say("Bob", group, "go right");
        // The hidden preview is reused for the next line rather than adding another child.
        Assert.Equal(1, chat.m_tempMessagesContent.childCount);
        Assert.True(preview.gameObject.activeSelf);
        Assert.Equal("go right", preview.Message);

        chat.OnChatButtonClick();
        EngineLoop.RunFrame(0.05f);
        Reception.Say("Bob", group, "inside");
        EngineLoop.Run(0.2f);
        // While the chat is open, lines go to the full view, which also lists the earlier group
        // lines, and the preview is left unchanged.
        Assert.Equal("go right", preview.Message);
        Assert.Equal(new[] { "go left", "go right", "inside" },
            chat.m_chatView.m_messagesList.GetComponentsInChildren<MessageView>().Select(m => m.Message));

        chat.OnChatButtonClick();
        Assert.False(chat.m_chat.activeSelf);
        Reception.Say("Bob", group, "back");
        // Closed again with the only preview still showing, a second preview is added, and the
        // newest line sits first.
        Assert.Equal(2, chat.m_tempMessagesContent.childCount);
        Assert.Equal("back", chat.m_tempMessagesContent.GetChild(0).GetComponent<InGameMessageView>().Message);
    }

    [Fact]
    public void InGameChat_WithoutGroup_StaysHidden()
    {
        StartApp();
        var chat = OpenInGameChat();
        Assert.False(chat.m_chatButton.activeSelf);
        Assert.False(chat.m_tempMessagesGO.activeSelf);
    }

    [Fact]
    public void BanHammer_ButtonsOnlyAfterActivation_BanSendsAndCloses()
    {
        StartApp();
        var dlg = Wire(Add<ChatBanHammerDlg>());
        // These are set before Play so the dialog shows the name as soon as it is enabled.
        dlg.UserName = "Bob";
        dlg.AcclId = Reception.Find("Bob").Id;
        dlg.ChannelId = 1;
        dlg.Message = "spam";
        Play();
        Assert.Equal("Bob", dlg.m_userName.text);
        Assert.False(dlg.m_buttons.gameObject.activeSelf);

        dlg.OnActivateBanHammer();
        Assert.True(dlg.m_buttons.gameObject.activeSelf);
        // Ban(3) comes out as 180 minutes, so the argument counts hours; the dialog then closes.
        dlg.Ban(3);
        var ban = Reception.Received.OfType<Cl2Rc_ChatBan.Request>().Single();
        Assert.Equal("spam", ban.m_message);
        Assert.Equal(180, Reception.Find("Bob").ChatBannedMinutes);
        Assert.False(dlg.gameObject.activeSelf);
    }

    [Fact]
    public void UnreadMark_LitOnlyWhileAPrivateChannelIsUnread()
    {
        StartApp();
        var mark = Wire(Add<ActiveIfNotReadMsg>());
        Play();
        // Channel 1 is marked active, so its public line does not light the mark.
        Cl2Rc_ChatState.SendRequest(Rc, 1, EChatSatet.active, 0, null);
        Reception.Say("Bob", 1, "public line");
        EngineLoop.Run(0.3f);
        Assert.False(mark.m_content.gameObject.activeSelf);

        int channel = Reception.SayPrivately("Bob", "Alice", "hey");
        EngineLoop.Run(0.2f);
        Assert.True(mark.m_content.gameObject.activeSelf);

        // The mark is polled: once the private channel leaves the unread set, it goes dark within
        // 0.2 s.
        Rc.NotReadedMessages.Remove(channel);
        EngineLoop.Run(0.2f);
        Assert.False(mark.m_content.gameObject.activeSelf);
    }

    [Fact]
    public void GroupDlg_HiddenWithoutGroup_FadesInWithSlots_ExitLeavesAndHides_RejoinFadesIn()
    {
        StartApp();
        var dlg = Wire(Add<GroupDlg>());
        dlg.m_arSlots = Enumerable.Range(0, 4).Select(i => Wire(Add<GroupSlot>(dlg.transform))).ToArray();
        Play();
        // With no group yet, the panel is fully transparent.
        Assert.Equal(0.0f, dlg.m_canvasGroup.alpha);

        Reception.AddToGroup("Alice", "Bob");
        Reception.SetReady("Bob", true);
        // Halfway through the fade-in the panel is not yet interactable; by 1.1 s it is opaque and
        // interactable.
        EngineLoop.Run(0.5f);
        Assert.False(dlg.m_canvasGroup.interactable);
        EngineLoop.Run(0.6f);
        Assert.Equal(1.0f, dlg.m_canvasGroup.alpha);
        Assert.True(dlg.m_canvasGroup.interactable);

        var alice = dlg.m_arSlots[0];
        var bob = dlg.m_arSlots[1];
        Assert.Equal("Alice", alice.m_name.text);
        Assert.True(alice.m_stateNoReady.gameObject.activeSelf && !alice.m_stateReady.gameObject.activeSelf);
        Assert.Equal(Reception.Find("Bob").Id, bob.AccountId);
        Assert.True(bob.m_stateReady.gameObject.activeSelf && !bob.m_stateNoReady.gameObject.activeSelf);
        // Slots fill in member order; the third has no member, so it shows the free state and
        // hides the name.
        Assert.True(dlg.m_arSlots[2].m_stateFree.gameObject.activeSelf && !dlg.m_arSlots[2].m_name.gameObject.activeSelf);

        dlg.OnPressExitGroup();
        Assert.Null(Rc.Group);
        // Leaving hides the panel at once, with no fade.
        Assert.Equal(0.0f, dlg.m_canvasGroup.alpha);
        Assert.False(dlg.m_canvasGroup.interactable);

        // Taken back into Bob's group, Alice gets it as a new group.
        Reception.AddToGroup("Bob", "Alice");
        // The new group runs the fade-in again.
        EngineLoop.Run(1.1f);
        Assert.Equal(1.0f, dlg.m_canvasGroup.alpha);
    }
}
