// The daily check the lobby opens, through the start's registration: the account reply's
// attendance count and type pick the board and today's day, whose box is stamped.
using System.IO;
using UnityEngine;
using Xunit;

public class DailyCheckTests
{
    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    [Fact]
    public void TheBoardStampsTodaysBoxAndShowsThePastOnesDone()
    {
        DataManager dataMgr = GameHost.Start();
        // the board's table and the ETC table the readers need, as the start ships them
        string[] tables = { "AttendRewardOnce.txt", "ETC.txt" };
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        foreach (string table in tables)
            File.Copy(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources/Table", table), Path.Combine(EngineLoop.ResourcesFolder, "Table", table), true);
        try
        {
            dataMgr.ReadTablesFromBundleOrLocal(false);
            // the second day reached, its box still to stamp ("attendCount" [0, day + 1])
            DataManager.g_UserData = new stAccount();
            DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"ACC-1\",\"nickname\":\"Hero\",\"accountLevel\":\"2\",\"accountExp\":\"150\",\"gold\":1500,\"ruby\":0,"
                + "\"numCharacterSlot\":\"3\",\"selectedPlayer\":[\"\",\"\",\"\"],\"attendCount\":[0,3],\"attendType\":0}}");

            NGUIDailyCheck board = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_DailyCheck")).GetComponent<NGUIDailyCheck>();
            EngineLoop.RunFrames(2, 1f / 60f);
            NGUIDailyItem Day(int day) { return board.mainGrid.transform.Find(day.ToString()).GetComponent<NGUIDailyItem>(); }

            Assert.True(Day(1).completedTexture.gameObject.activeSelf);
            Assert.True(Day(2).completedTexture.gameObject.activeSelf);
            Assert.Equal(new Vector3(3f, 3f, 3f), Day(2).completedTexture.transform.localScale);   // the stamp coming down
            Assert.False(Day(3).completedTexture.gameObject.activeSelf);
            Assert.Equal("3", Day(3).dayLabel.text);
            Assert.True(DataManager.AccountData.bDailyCheckVisisted);
        }
        finally
        {
            foreach (string table in tables)
                File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "Table", table));
        }
    }
}
