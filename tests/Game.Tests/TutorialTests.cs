// The account's tutorial steps: the login reply fills them, GetLastTutorial names the first open
// one, and the tutorial manager's save request (SET_TUTORIAL) and its reply move them on.
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static TutorialUIManager StartTutorial(DataManager dataMgr, TestServer server, int index, string steps)
    {
        server.Attach(dataMgr);
        DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"acc\",\"nickname\":\"nick\",\"numCharacterSlot\":\"3\",\"tutorial\":" + steps + "}}");
        TutorialUIManager tm = Singleton<TutorialUIManager>.Instance;
        tm.BeginTutorial(index);
        return tm;
    }

    [Fact]
    public void EndingATutorialSavesTheStepAndTheReplyMovesTheAccountOn()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Reply = form => "{\"result\":1,\"data\":{\"tutorial\":[1,1,1,0,0],\"reward1Type\":\"GOLD\",\"reward1\":500}}";
        TutorialUIManager tm = StartTutorial(dataMgr, server, 1, "[1,1,0,0,0]");
        DataManager.g_UserData.gold = 100;
        Assert.Equal(2, DataManager.g_UserData.GetLastTutorial());
        Assert.False(tm.IsCompletedTutorial(1));

        tm.EndTutorial();
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.tutorials[2] == 1));

        Assert.Equal("SET_TUTORIAL", server.Requests[0]["protocolNo"]);
        Assert.Equal("2", server.Requests[0]["tutorial"]);
        Assert.Equal(3, DataManager.g_UserData.GetLastTutorial());
        Assert.Equal(3, DataManager.TutorialMode);
        Assert.True(tm.IsCompletedTutorial(1));
        Assert.Equal(600, DataManager.g_UserData.gold);
    }

    [Fact]
    public void ATutorialReplyWithoutStepsMarksTheEndedStepAndAFailedOneChangesNothing()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Reply = form => "{\"result\":1,\"data\":{}}";
        TutorialUIManager tm = StartTutorial(dataMgr, server, 3, "[1,1,1,1,0,0]");
        tm.EndTutorial();
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.tutorials[4] == 1));
        Assert.Equal(5, DataManager.g_UserData.GetLastTutorial());

        // every step done: nothing left open
        DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"acc\",\"numCharacterSlot\":\"3\",\"tutorial\":[0,1,1]}}");
        Assert.Equal(0, DataManager.g_UserData.GetLastTutorial());
        Assert.Equal(1, DataManager.g_UserData.nIsTutorialEnd);

        // the server refuses the save: the steps stay as they were and the error is shown (in the UI
        // root, with the message box the start's scene registers)
        server.Reply = form => "{\"result\":17}";
        tm = StartTutorial(dataMgr, server, 1, "[1,1,0,0]");
        tm.EndTutorial();
        Assert.True(GameHost.RunUntil(() => server.Requests.Count == 2 && Object.FindObjectOfType<NGUIMessageBox>() != null));
        Assert.Equal(new[] { 1, 1, 0, 0 }, DataManager.g_UserData.tutorials);
        Assert.Equal(2, DataManager.g_UserData.GetLastTutorial());
    }
}
