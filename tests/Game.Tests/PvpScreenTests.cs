// The PVP screen as the start registers it: the challenge modes' PVP button opens it, it asks for
// the player's general war record and then the rankings, and lists the rankers of the reply.
using System.Linq;
using UnityEngine;
using Xunit;

public class PvpScreenTests
{
    [Fact]
    public void ThePvpButtonOpensTheRankingWithTheRankersOfTheReply()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "REQ_GENERAL_WAR_INFO"
            ? "{\"result\":1,\"generalInfo\":{\"id\":\"A1\",\"nickname\":\"Hero1\",\"accountLevel\":3,\"score\":2,\"winCount\":2,\"loseCount\":1,\"myRank\":2}}"
            : "{\"result\":1,\"rankerList\":[{\"id\":\"B1\",\"nickname\":\"Hero2\",\"score\":5,\"rank\":1},{\"id\":\"A1\",\"nickname\":\"Hero1\",\"score\":2,\"rank\":2}],\"friendList\":[]}";
        // the hero the lobby picks as it opens the challenge modes (LobbyScene.GotoBattleMode)
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Yubang" };
        var select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/SelectBattle")).GetComponent<SelectBattleUI>();

        select.GotoPVP();

        PVPScene pvp = select.GetComponentInChildren<PVPScene>();
        AdvenceListContent rankers = pvp.GetComponentInChildren<NGUIRankMode>().scrollViewContent01;
        Assert.True(GameHost.RunUntil(() => rankers.GetDataList() != null && rankers.GetDataList().Count == 2));
        Assert.Equal(new[] { "REQ_GENERAL_WAR_INFO", "REQ_GENERAL_WAR_TOPUSER" }, server.Requests.Select(r => r["protocolNo"]).Take(2));
        Assert.Equal(new[] { "Hero2", "Hero1" }, rankers.GetDataList().Cast<stRankData>().Select(r => r.m_Name));
        Assert.Equal((2, 2, 1), (PVPScene.MyRankData.nRank, PVPScene.MyRankData.WinCount, PVPScene.MyRankData.LoseCount));
    }
}
