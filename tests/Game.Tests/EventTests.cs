// The lobby's service check and events, through the start's registrations: the service flags the
// lobby asks for, the event popup its table names with the shop's offers, a coupon from the
// options' coupon input, and the attendance event's day and accumulated reward claimed from the
// options' daily check.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests
{
    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    // the tables the start ships, copied where the readers find them, read, and removed after
    static void WithTables(DataManager dataMgr, string[] tables, System.Action test)
    {
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        foreach (string table in tables)
        {
            string shipped = Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources/Table", table);
            if (!File.Exists(shipped)) shipped = Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources", table);
            File.Copy(shipped, Path.Combine(EngineLoop.ResourcesFolder, "Table", table), true);
        }
        try
        {
            dataMgr.ReadTablesFromBundleOrLocal(false);
            test();
        }
        finally
        {
            foreach (string table in tables)
                File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "Table", table));
        }
    }

    static void Click(UIButton button) { EventDelegate.Execute(button.onClick); }

    static string LastMessage() { return Object.FindObjectsOfType<NGUIMessageBox>().LastOrDefault()?.label.text; }

    // the options popup as the top bar opens it
    static NGUIOption OpenOptions()
    {
        NGUIOption option = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Option")).GetComponent<NGUIOption>();
        EngineLoop.RunFrames(2, 1f / 60f);
        return option;
    }

    [Fact]
    public void TheLobbysServiceCheckSetsTheFlagsTheServerGives()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] != "CHECK_SERVICE_AVAILABLE" ? "{\"result\":1}"
            : "{\"result\":1,\"data\":{\"checkShop\":true,\"checkCoupon\":true,\"checkNotice\":false,\"checkReview\":false}}";
        TKClientConfig.IS_CHECK_SHOP = TKClientConfig.IS_CHECK_COUPON = false;
        TKClientConfig.IS_CHECK_REVIEW = true;

        GameObject holder = new GameObject("lobby");
        holder.SetActive(false);                        // the lobby's request and handler only, not its screen
        LobbyScene lobby = holder.AddComponent<LobbyScene>();
        typeof(LobbyScene).GetMethod("CheckServiceAvailable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(lobby, null);

        Assert.True(GameHost.RunUntil(() => TKClientConfig.IS_CHECK_COUPON));
        Assert.True(TKClientConfig.IS_CHECK_SHOP);
        Assert.False(TKClientConfig.IS_CHECK_REVIEW);
        Assert.Equal("CHECK_SERVICE_AVAILABLE", server.Requests.Single()["protocolNo"]);
    }

    [Fact]
    public void TheFirstLoginPopupShowsABuyButtonForEachOfferItsRowNames()
    {
        DataManager dataMgr = GameHost.Start();
        WithTables(dataMgr, new[] { "EventPopup_KAKAO.txt", "ShopTable.txt", "ETC.txt" }, () =>
        {
            stEventPopup row = DataManager.dsEventPopup.Single();
            Assert.True(row.bOpenOnMainFirst);
            Assert.Equal(new[] { 800, 801, 0 }, row.listShopTableIndex);

            NGUIEventPopup popup = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_EventPopup")).GetComponent<NGUIEventPopup>();
            Assert.True(popup.SetIfno(NGUIEventPopup.EShowType.FIRST_LOGIN, 0));
            Assert.False(popup.SetIfno(NGUIEventPopup.EShowType.SHOP, 0));   // the row is not the shop's
            Assert.True(popup.SetIfno(NGUIEventPopup.EShowType.FIRST_LOGIN, 0));
            Assert.Equal(new[] { true, true, false }, popup.buttons.Select(b => b.gameObject.activeSelf));
            Assert.True(popup.buttons[0].isEnabled);

            // an offer with no package only closes the popup
            Click(popup.buttons[1]);
            Assert.True(popup == null);
        });
    }

    [Fact]
    public void ACouponFromTheOptionsIsRefusedEmptyOrUnknownAndRewardedWhenHeld()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        string answer = "{\"result\":355}";
        server.Reply = form => answer;
        DataManager.g_UserData.ruby = 5;

        NGUIOption option = OpenOptions();
        Click(option.transform.Find("ButtonCouponInput").GetComponent<UIButton>());
        OptionCouponInput coupon = option.GetComponentInChildren<OptionCouponInput>();
        EngineLoop.RunFrames(1, 1f / 60f);

        // no code: the game's own notice, nothing sent
        coupon.EnterDone();
        Assert.Equal(DataManager.TEXT("Coupon_NullInput"), LastMessage());
        Assert.Empty(server.Requests);

        // a code the server doesn't hold
        coupon.uiInput.value = "NOSUCH";
        coupon.EnterDone();
        Assert.True(GameHost.RunUntil(() => Object.FindObjectsOfType<NGUIMessageBox>().Length == 2));
        Assert.Equal(DataManager.TEXT("No Coupon."), LastMessage());
        Assert.Equal("NOSUCH", server.Requests.Single(r => r["protocolNo"] == "REQ_COUPON_REWARD")["coupon"]);

        // a held code: the rubies shown and the new total kept
        answer = "{\"result\":1,\"data\":[{\"item\":\"ruby\",\"value\":\"100\",\"totalRuby\":105}]}";
        coupon.uiInput.value = "WELCOME2026";
        coupon.EnterDone();
        Assert.True(GameHost.RunUntil(() => coupon.rewardTexture.gameObject.activeSelf));
        Assert.Equal(105, DataManager.g_UserData.ruby);
        Assert.Equal("x100", coupon.rewardCountLabel.text);
    }

    [Fact]
    public void TheOptionsDailyCheckOpensTheAttendanceEventWhoseAttendedDayIsClaimed()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"data\":{\"gold\":1000,\"ruby\":0}}";
        WithTables(dataMgr, new[] { "AttendEventReward.txt", "AttendEventAccumulation.txt", "ETC.txt" }, () =>
        {
            dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");   // the event's image, as the patch gives it
            // the login's event flag, and the account's attended day (the first, not yet claimed)
            DataManager.PLAYERDATA.ATTENDEVENT = 1;
            DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"ACC-1\",\"nickname\":\"Hero\",\"accountLevel\":\"2\",\"accountExp\":\"0\",\"numCharacterSlot\":\"3\",\"selectedPlayer\":[\"\",\"\",\"\"],\"attendEventIndex\":[{\"index\":1,\"check\":0}],\"attendEventCount\":1,"
                + "\"accumulationEvent\":[{\"AccumulationDate\":1,\"confirm\":0}]}}");

            NGUIOption option = OpenOptions();
            option.OnClickDailyCheck(null);
            NGUIAttendEventPopup popup = Object.FindObjectsOfType<NGUIAttendEventPopup>().Single();
            Assert.True(popup.accumButton.gameObject.activeSelf);   // the ETC row turns the accumulated rewards on
            Assert.Equal(7, popup.advenceListContent.GetDataLength());   // the event table's days
            Assert.True(GameHost.RunUntil(() => popup.advenceListContent.GetItemList().Count >= 2));
            NGUIAttendEventItem[] days = popup.advenceListContent.GetItemList().Cast<NGUIAttendEventItem>().ToArray();
            NGUIAttendEventItem first = days.Single(d => d.rewardButton.gameObject.activeSelf);
            Assert.Equal(DataManager.TEXT("Get Reward"), first.rewardLabel.text);
            Assert.Equal(DataManager.TEXT("Gold") + " x 1000", first.rewardGrid.GetComponentInChildren<NGUIAttendEventRewardItem>().rewardLabel.text);   // the day's count (column 5)

            Click(first.rewardButton);
            Assert.True(GameHost.RunUntil(() => DataManager.DescriptObjectData.AttendEventDictionary[1]));
            Assert.Equal("1", server.Requests.Single(r => r["protocolNo"] == "REQ_EVENT_ATTEND_REWARD")["eventAttendIndex"]);
            Assert.Equal(DataManager.TEXT("Attend Event Reward Complete"), first.rewardLabel.text);

            // the accumulated rewards: the one-day reward reached, claimed on its button
            Click(popup.accumButton);
            NGUIAttendAccumRewardPopup accum = popup.GetComponentInChildren<NGUIAttendAccumRewardPopup>();
            Assert.True(GameHost.RunUntil(() => accum.listContent.GetItemList().Count == 2));
            NGUIAttendAccumRewardItem reached = accum.listContent.GetItemList().Cast<NGUIAttendAccumRewardItem>().Single(i => i.accum_Icon_Check.gameObject.activeSelf);
            Click(reached.accum_Icon_Check);
            Assert.True(GameHost.RunUntil(() => DataManager.DescriptObjectData.AccumAttendEventDictionary[1]));
            Assert.Equal("1", server.Requests.Single(r => r["protocolNo"] == "GET_ACCUMULATION_REWARD")["dateNum"]);
        });
    }
}
