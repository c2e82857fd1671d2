// The adjutant book as the start registers it: opened, it asks for the book and lists the table's
// cards of each episode (the adjutant table's episode column) with the owned ones counted; a
// complete episode's reward is claimed, an incomplete one's claim is not sent.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdjutantBookTests
{
    [Fact]
    public void TheBookCountsTheOwnedCardsOfAnEpisodeAndClaimsOnlyACompleteEpisodesReward()
    {
        string Row(string key, string episode)
        {
            string[] c = Enumerable.Repeat("0", 94).ToArray();
            c[0] = key; c[90] = episode;
            return string.Join("\t", c);
        }
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "AdjutantTable.txt"),
            "header\nheader\n" + Row("ADJ_A", "1") + "\n" + Row("ADJ_B", "1") + "\n" + Row("ADJ_C", "2") + "\n");
        DataManager dataMgr = GameHost.Start();
        dataMgr.ReadAdjutantDataTable(false);
        File.Delete(Path.Combine(dir, "AdjutantTable.txt"));
        // the cards' pictures, as the patch leaves their bundle
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "REQ_ADJUTANT_BOOK_INFO"
            ? "{\"result\":1,\"myInfo\":{\"rewardState\":[0,0,0],\"bookInfo\":[[{\"adjutantIndex\":\"ADJ_A\",\"confirm\":1},{\"adjutantIndex\":\"ADJ_B\",\"confirm\":1}]]}}"
            : "{\"result\":1,\"updateCount\":1}";
        GameObject book = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("UIScenes/AdjutantBook"));
        UILabel count = book.GetComponent<AdjutantBookScene>().nguiWidget.AdjutantCountLabel;

        Assert.True(GameHost.RunUntil(() => count.text.EndsWith("2[-]/3")));
        Assert.Equal("REQ_ADJUTANT_BOOK_INFO", server.Requests[0]["protocolNo"]);
        book.transform.Find("tabGrid/Tab1/1").gameObject.SendMessage("OnClick");
        Assert.EndsWith("2[-]/2", count.text);
        Assert.Equal(2, book.GetComponentsInChildren<NGUIAdjutantCardNew>().Length);
        book.transform.Find("rewardButton").gameObject.SendMessage("OnClick");
        AdjutantBookRewardPopUp reward = book.GetComponentInChildren<AdjutantBookRewardPopUp>();
        reward.rewardBtn.gameObject.SendMessage("OnClick");

        Assert.True(GameHost.RunUntil(() => reward.RewardComplteLabel.gameObject.activeSelf));
        var claim = server.Requests.Single(r => r["protocolNo"] == "REQ_ADJUTANT_BOOK_REWARD");
        Assert.Equal("1", claim["episode"]);
        // episode 2 (ADJ_C not owned) is not complete: its claim is ignored
        reward.Close();
        book.transform.Find("tabGrid/Tab2/2").gameObject.SendMessage("OnClick");
        Assert.EndsWith("0[-]/1", count.text);
        book.transform.Find("rewardButton").gameObject.SendMessage("OnClick");
        reward.rewardBtn.gameObject.SendMessage("OnClick");
        EngineLoop.RunFrames(30, 1f / 60f);
        Assert.Single(server.Requests, r => r["protocolNo"] == "REQ_ADJUTANT_BOOK_REWARD");
    }
}
