// The lobby's start-up requests: the mail list, then the player's achievement history that the
// lobby's achievement notice reads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    // the lobby screen's script, its callbacks as the lobby hands them to the DataManager (the
    // object stays inactive: its widgets are not needed on these paths)
    static LobbyScene Lobby()
    {
        GameObject go = new GameObject("LobbyScene");
        go.SetActive(false);
        return go.AddComponent<LobbyScene>();
    }

    static List<string> Protocols(TestServer server)
    {
        lock (server.Requests) return server.Requests.Select(f => f["protocolNo"]).ToList();
    }

    static stAchievementData Stale()
    {
        return new stAchievementData { achievementID = 99, completedCount = 1, missionLevel = 1 };
    }

    [Fact]
    public void TheLobbyAsksForTheMailThenTheAchievementHistory()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        DataManager.strAccountID = "ACC-1";
        DataManager.strAuthToken = "AUTH-1";
        DataManager.AccountData.dicAchievementHistory[99] = Stale();
        server.Reply = form => form["protocolNo"] switch
        {
            "REQUEST_MAIL_LIST" => "{\"result\":1,\"data\":[]}",
            "REQUEST_MY_MISSION_LIST" => "{\"result\":1,\"data\":{\"mission\":[{\"index\":3,\"count\":12,\"missionLv\":2,\"reward\":0},null,{\"index\":5,\"count\":1,\"missionLv\":1,\"reward\":1}]}}",
            _ => "{\"result\":-1}",
        };
        Lobby().ReqMailList();
        Dictionary<int, stAchievementData> history = DataManager.AccountData.dicAchievementHistory;
        Assert.True(GameHost.RunUntil(() => history.ContainsKey(5)), string.Join(",", Protocols(server)));

        Assert.Equal(new[] { "REQUEST_MAIL_LIST", "REQUEST_MY_MISSION_LIST" }, Protocols(server).Take(2));
        Assert.All(server.Requests.Take(2), f => { Assert.Equal("ACC-1", f["id"]); Assert.Equal("AUTH-1", f["authToken"]); });
        // the reply replaces the history; an empty entry is passed over
        Assert.Equal(new[] { 3, 5 }, history.Keys.OrderBy(k => k));
        Assert.Equal(12, history[3].completedCount);
        Assert.Equal(2, history[3].missionLevel);
        Assert.False(history[3].isGetReward);
        Assert.True(history[5].isGetReward);
    }

    [Fact]
    public void AFailedMailListStillLeadsOnAndAFailedHistoryKeepsTheOldOne()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        DataManager.AccountData.dicAchievementHistory[99] = Stale();
        server.Reply = form => form["protocolNo"] switch
        {
            "REQUEST_MAIL_LIST" => "{\"result\":" + (int)E_ERROR_TYPE.FAILED_AUTH_TOKEN + "}",
            _ => "{\"result\":" + (int)E_ERROR_TYPE.FAILED_AUTH_TOKEN + "}",
        };
        Lobby().ReqMailList();
        Assert.True(GameHost.RunUntil(() => Protocols(server).Count >= 3), string.Join(",", Protocols(server)));

        Assert.Equal(new[] { "REQUEST_MAIL_LIST", "REQUEST_MY_MISSION_LIST" }, Protocols(server).Take(2));
        Assert.Equal(new[] { 99 }, DataManager.AccountData.dicAchievementHistory.Keys);
    }
}
