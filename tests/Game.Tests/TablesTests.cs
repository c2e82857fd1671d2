// The tables the start ships (example/resources/Table), read by the game's own readers: the
// tutorial's hero is there with its face, and a hero below the top grade finds its promotion
// terms (gold, bosses, adjutant, items) in the upgrade table.
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class TablesTests
{
    static string Shipped([CallerFilePath] string here = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../example/resources")); }

    [Fact]
    public void TheShippedTablesGiveTheTutorialsHeroItsFaceAndAHeroBelowTheTopGradeItsPromotionTerms()
    {
        DataManager dataMgr = GameHost.Start();
        string own = EngineLoop.ResourcesFolder;
        EngineLoop.ResourcesFolder = Shipped();
        try
        {
            dataMgr.ReadTablesFromBundleOrLocal(false);
            Assert.True(DataManager.GetBasicCharacter("Yubang", out stCharacterBasic yubang));
            Assert.Equal("Dialog_Yubang", yubang.strIcon);
            DataManager.g_UserData = new stAccount();
            DataManager.AccountData.gold = 400;
            var hero = new stCharacter { strKey = "Jangryo", nGrade = 1 };
            Assert.False(LobbyScene.CheckCharacterPromotion(hero, out int lines, out int met, out string[] text));
            Assert.Equal(new[] { 1, 0 }, new[] { lines, met });
            Assert.Equal("Gold : 400/500", text[0]);
        }
        finally
        {
            // the tables read again from the tests' own (empty) folder
            EngineLoop.ResourcesFolder = own;
            dataMgr.ReadTablesFromBundleOrLocal(false);
        }
    }

    // a hero with no level table of its own (Yubang, the table's first) is passed over, and the
    // heroes after it still get their level stats
    [Fact]
    public void AHeroWithoutItsLevelTableLeavesTheNextHeroesTheirLevelStats()
    {
        DataManager dataMgr = GameHost.Start();
        string[] tables = { "Table/CharacterBasic.txt", "Table/CharacterLvBonus_Jangryo.txt" };
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        foreach (string table in tables)
            File.Copy(Path.Combine(Shipped(), table), Path.Combine(EngineLoop.ResourcesFolder, table), true);
        Resources.UnloadUnusedAssets();
        try
        {
            dataMgr.ReadCharacterBasicTable(false);
            dataMgr.ReadCharacterLvBonus(false);
            Assert.True(DataManager.GetBasicCharacter("Jangryo", out stCharacterBasic jangryo));
            Assert.Equal(100f, (float)jangryo.fStatBase_HP[1]);
        }
        finally
        {
            foreach (string table in tables)
                File.Delete(Path.Combine(EngineLoop.ResourcesFolder, table));
            Resources.UnloadUnusedAssets();
            dataMgr.ReadCharacterBasicTable(false);
        }
    }
}
