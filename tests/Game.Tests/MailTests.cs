/*
 * Each test starts the game host, attaches a TestServer to the DataManager and gives it a Reply
 * function that answers by the form's protocolNo, then opens a screen from its prefab.
 * GameHost.RunUntil pumps the game until a condition holds, so every step that waits on a reply is
 * checked that way. Asserts then read the tabs' data lists through Tab and the requests the server
 * recorded. One test instead saves the options file and starts again to read it back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The mailbox as the game runs it: NGUIMail asks for the mail list through the DataManager, the
// reply is sorted into the tabs the screen shows, and claiming one mail or a whole tab posts it and
// credits what the reply says. A nickname mail's change that fails can be sent again.
public class MailTests
{
    /// <summary>
    /// Tab indexes into the screen's scrollViewContent, tabMail and textureExclam arrays; MAIL's 0
    /// is also the tabType a get-all sends.
    /// </summary>
    const int MAIL = 0, RATION = 1, FRIENDSHIP = 2, GOTCHA = 3, AUCTION = 4;

    // the mailbox as the start registers it (the lobby's mail button opens it)
    static NGUIMail OpenMailbox()
    {
        // Each call instantiates a fresh mailbox under a new holder, and a new mailbox asks for
        // the list again, which the failed-list test relies on.
        return NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Mail")).GetComponent<NGUIMail>();
    }

    /// <summary>
    /// Builds one mail of the list reply; rewardValue is always 500 and confirm 0, so tests tell
    /// mails apart by _id, type and rewardType.
    /// </summary>
    static string Mail(string id, int type, int rewardType, string regDate, int itemIndex = 0)
    {
        return "{\"_id\":\"" + id + "\",\"pid\":\"me\",\"type\":" + type + ",\"rewardType\":" + rewardType
            + ",\"itemIndex\":" + itemIndex + ",\"rewardValue\":500,\"confirm\":0,\"regDate\":\"" + regDate + "\"}";
    }

    /// <summary>
    /// Seven mails: early, unit and late land in the MAIL tab, and one falls in each other tab.
    /// </summary>
    static readonly string ListReply = "{\"result\":1,\"data\":[" + string.Join(",",
        Mail("late", 0, 4, "2026-01-09"),
        Mail("early", 0, 4, "2026-01-02"),
        Mail("unit", 0, 6, "2026-01-05", 12),        // an adjutant: claimed one by one only
        Mail("rice", 23, 1, "2026-01-03"),          // a ration reward goes to rations whatever its type
        Mail("heart", 90, 4, "2026-01-03"),
        Mail("gacha", 0, 9, "2026-01-03"),
        Mail("auction", 101, 11, "2026-01-03", 77)) + "]}";

    static List<NGUIMail.stMailInfo> Tab(NGUIMail mail, int kind)
    {
        // Before the reply arrives the list is null, so an empty list is returned and the Count >
        // 0 waits keep polling.
        List<object> list = mail.scrollViewContent[kind].GetDataList();
        return list == null ? new List<NGUIMail.stMailInfo>() : list.Select(o => ((NGUIMailItemData)o).mailInfo).ToList();
    }

    [Fact]
    public void TheMailListReplyIsSortedIntoTheTabsSoonestExpiryFirst()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "REQUEST_MAIL_LIST" ? ListReply : "{\"result\":1}";

        NGUIMail mail = OpenMailbox();
        Assert.True(GameHost.RunUntil(() => Tab(mail, MAIL).Count > 0));

        // Sorted by regDate ascending: 01-02, 01-05, 01-09.
        Assert.Equal(new[] { "early", "unit", "late" }, Tab(mail, MAIL).Select(m => m._id));
        Assert.Equal("12", Tab(mail, MAIL)[1].adjutantIndex);
        // The expiry is the regDate plus seven days: early's 2026-01-02 becomes 2026-01-09.
        Assert.Equal(new System.DateTime(2026, 1, 9), Tab(mail, MAIL)[0].expireDate);
        Assert.Equal(500, Tab(mail, MAIL)[0].rewardValue);
        Assert.Equal("rice", Assert.Single(Tab(mail, RATION))._id);
        Assert.Equal("heart", Assert.Single(Tab(mail, FRIENDSHIP))._id);
        Assert.Equal("gacha", Assert.Single(Tab(mail, GOTCHA))._id);
        NGUIMail.stMailInfo auction = Assert.Single(Tab(mail, AUCTION));
        Assert.Equal("77", auction.adjutantId);     // a bought adjutant carries its id in itemIndex
        // The auction mail's rewardValue of 500 ends up as its adjutantIndex.
        Assert.Equal("500", auction.adjutantIndex);
        Assert.Equal(7, dataMgr.MailCount);
        // The gotcha tab holds a mail, so its exclamation mark is on.
        Assert.True(mail.textureExclam[GOTCHA].gameObject.activeSelf);
    }

    [Fact]
    public void ClaimingAMailCreditsTheReplyAndDropsTheMailOnlyOnSuccess()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Claiming early is refused with result 137, while any other claim succeeds and reports
        // sumGold 500.
        server.Reply = form => form["protocolNo"] == "REQUEST_MAIL_LIST" ? ListReply
            : form["protocolNo"] != "RECEIVE_REWARD_MAIL" ? "{\"result\":1}"
            : form["mailUniqId"] == "early" ? "{\"result\":137}" : "{\"result\":1,\"data\":{\"sumGold\":500}}";

        DataManager.ProfileData.tickets = new int[3];     // as the login reply leaves the account
        NGUIMail mail = OpenMailbox();
        Assert.True(GameHost.RunUntil(() => Tab(mail, MAIL).Count > 0));
        int gold = dataMgr.Gold;
        // Indexes 0 and 2 of the sorted MAIL tab are early and late.
        NGUIMailItemData early = (NGUIMailItemData)mail.scrollViewContent[MAIL].GetDataList()[0];
        NGUIMailItemData late = (NGUIMailItemData)mail.scrollViewContent[MAIL].GetDataList()[2];

        // the first claim is refused (the mail stays, nothing is credited), the second one paid
        early.clickFunc(early);
        // Waiting until the refused claim is sent keeps the two claims in the order asserted
        // below.
        Assert.True(GameHost.RunUntil(() => server.Requests.Any(r => r["protocolNo"] == "RECEIVE_REWARD_MAIL")));
        late.clickFunc(late);
        Assert.True(GameHost.RunUntil(() => dataMgr.Gold != gold));
        Assert.Equal(new[] { "early", "late" }, server.Requests.Where(r => r["protocolNo"] == "RECEIVE_REWARD_MAIL").Select(r => r["mailUniqId"]));
        // Only the paid mail leaves: early stays after its refusal, and unit was never claimed.
        Assert.Equal(new[] { "early", "unit" }, Tab(mail, MAIL).Select(m => m._id));
        Assert.Equal(gold + 500, dataMgr.Gold);
        // 7 mails less the one paid.
        Assert.Equal(6, dataMgr.MailCount);
    }

    [Fact]
    public void GettingAllOfATabClaimsItsMailsButTheAdjutantsAndNotFriendshipNearTheCap()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "REQUEST_MAIL_LIST" ? ListReply
            : form["protocolNo"] == "RECEIVE_ALL_REWARD_MAIL" ? "{\"result\":1,\"data\":{\"sumGold\":1000}}" : "{\"result\":1}";
        DataManager.ProfileData.tickets = new int[3];
        NGUIMail mail = OpenMailbox();
        Assert.True(GameHost.RunUntil(() => Tab(mail, MAIL).Count > 0));
        int gold = dataMgr.Gold;

        // friendship points at 998 of 999: a friendship get-all is refused here
        dataMgr.FriendshipPoint = FriendScene.MAX_FRIENDSHIP_POINT - 1;
        mail.tabMail[FRIENDSHIP].value = true;
        // No request may go out here; the single RECEIVE_ALL_REWARD_MAIL asserted below is the
        // MAIL tab's.
        mail.OnClickGetAll(null);

        mail.tabMail[MAIL].value = true;
        mail.OnClickGetAll(null);
        Assert.True(GameHost.RunUntil(() => dataMgr.Gold != gold));
        Dictionary<string, string> all = Assert.Single(server.Requests, r => r["protocolNo"] == "RECEIVE_ALL_REWARD_MAIL");
        Assert.Equal("0", all["tabType"]);
        Assert.Equal(gold + 1000, dataMgr.Gold);
        // The adjutant mail is left out of a get-all.
        Assert.Equal("unit", Assert.Single(Tab(mail, MAIL))._id);
        // The friendship mail was not claimed.
        Assert.Single(Tab(mail, FRIENDSHIP));
    }

    [Fact]
    public void AFailedMailListKeepsTheMailsAndNoMailEmptiesTheBox()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // The lambda reads this variable on each request, so reassigning it changes the next
        // screen's reply.
        string reply = ListReply;
        server.Reply = form => form["protocolNo"] == "REQUEST_MAIL_LIST" ? reply : "{\"result\":1}";
        NGUIMail mail = OpenMailbox();
        Assert.True(GameHost.RunUntil(() => Tab(mail, MAIL).Count > 0));

        reply = "{\"result\":134}";
        mail = OpenMailbox();
        // The list is set even when the reply fills nothing, so this wait ends on a refused reply
        // too.
        Assert.True(GameHost.RunUntil(() => mail.scrollViewContent[MAIL].GetDataList() != null));
        // A new mailbox still shows the three mails of the first reply.
        Assert.Equal(3, Tab(mail, MAIL).Count);

        reply = "{\"result\":130}";
        mail = OpenMailbox();
        Assert.True(GameHost.RunUntil(() => mail.scrollViewContent[MAIL].GetDataList() != null));
        // Result 130 leaves all five tabs empty.
        Assert.Empty(Enumerable.Range(0, 5).SelectMany(kind => Tab(mail, kind)));
    }

    [Fact]
    public void AppliedOptionsShowAgainOnTheNextStart()
    {
        DataManager dataMgr = GameHost.Start();
        // Bgm 1 is written to the option file, then cleared in memory, so the toggle can only come
        // on if the next start reads the file.
        DataManager.DB_Option.Bgm = 1;
        dataMgr.SaveOptionData();
        DataManager.DB_Option.Bgm = 0;
        try
        {
            GameHost.Start();
            NGUIOption option = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Option")).GetComponent<NGUIOption>();
            // One frame runs so the option screen can set its toggles from the loaded options.
            EngineLoop.RunFrames(1, 1f / 60f);
            Assert.True(option.toggleBGMOff.value);
        }
        finally
        {
            // The saved file is removed so later starts do not load Bgm 1.
            System.IO.File.Delete(System.IO.Path.Combine(dataMgr.GetDocPath(), DataManager.m_strOptionDataFile));
            DataManager.DB_Option.Bgm = 0;
        }
    }

    // the nickname popup a nickname mail opens: a change the server fails to answer turns the
    // submit button back on, so the name can be sent again
    [Fact]
    public void AFailedNicknameChangeLetsTheNameBeSentAgain()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        bool failed = false;
        server.Reply = form =>
        {
            // Only the first request throws; every later one succeeds.
            if (!failed) { failed = true; throw new System.Exception("down"); }
            return "{\"result\":1}";
        };
        NGUINickNamePopup popup = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_NickNamePopup")).GetComponent<NGUINickNamePopup>();
        popup.Init("nickMail", null);
        EngineLoop.RunFrames(1, 1f / 60f);
        popup.nguiWidget.uiInput.value = "Newname";

        popup.OnSubmitNickname();
        // The button is off while the change is in flight.
        Assert.False(popup.nguiWidget.uiButton.isEnabled);
        // The thrown request must turn the button back on before the name can be sent again.
        Assert.True(GameHost.RunUntil(() => popup.nguiWidget.uiButton.isEnabled, 5000));
        popup.OnSubmitNickname();
        Assert.True(GameHost.RunUntil(() => DataManager.UserInfo.Nickname == "Newname"));
        // Both submissions carry the mail id given to Init.
        Assert.Equal(new[] { "nickMail", "nickMail" }, server.Requests.Select(r => r["mailUniqId"]));
    }
}
