// The friends' guardian battle as the start registers it: the challenge modes' guardian button
// opens it, it asks for the friends' guardians and lists each on its tab (joined, invited).
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    [Fact]
    public void TheGuardianButtonListsTheFriendsGuardiansOfTheReplyOnTheirTabs()
    {
        DataManager dataMgr = GameHost.Start();
        // the stones' most (the ETC table's Guardian rows)
        string etc = System.IO.Path.Combine(EngineLoop.ResourcesFolder, "Table", "ETC.txt");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(etc));
        System.IO.File.WriteAllText(etc, "//group\tkey\tnote\tvalues\n//\nGuardian\tMaxNum_GuardianStone\t-\t3\n");
        dataMgr.ReadETCTable(false);
        System.IO.File.Delete(etc);
        // the stones' pictures, as the patch leaves their bundle
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"guardianInfo\":{\"guardianStone\":[{\"index\":40004,\"count\":2}],\"guardianList\":["
            + "{\"guardianCondition\":10,\"guardianUID\":\"U1\",\"guardianID\":\"Guardian_RedBird\",\"guardianLevel\":1,\"summonerNickname\":\"Hero1\"},"
            + "{\"guardianCondition\":11,\"guardianUID\":\"U2\",\"guardianID\":\"Guardian_RedBird\",\"guardianLevel\":1,\"summonerNickname\":\"Hero2\"}]}}";
        var select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/SelectBattle")).GetComponent<SelectBattleUI>();

        select.GotoGuardianBattle();

        NGUIGuardianBattleFriends friends = select.GetComponentInChildren<NGUIGuardianBattleFriends>();
        Assert.True(GameHost.RunUntil(() => friends.inviteListObj.GetDataList() != null && friends.inviteListObj.GetDataList().Count == 1));
        Assert.Equal("REQ_FRIEND_GUARDIAN_LIST", server.Requests[0]["protocolNo"]);
        Assert.Equal("U1", friends.participateListObj.GetDataList().Cast<NGUIGuardianFriendsItemData>().Single().rGuardianData.UID);
        Assert.Equal("Hero2", friends.inviteListObj.GetDataList().Cast<NGUIGuardianFriendsItemData>().Single()._strSummonID);
        Assert.True(friends.createGuardianBtn[3].isEnabled);
    }
}
