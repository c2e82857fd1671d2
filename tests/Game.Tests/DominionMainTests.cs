// The dominion's own grounds: the route finder the dominion map links its lands with, and the
// school's ability change.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DominionMainTests
{
    // start links to A and B, A also to B: the route to B is the direct one
    [Fact]
    public void TheRouteFoundIsTheShortest()
    {
        var start = new NGUIDominionPathFinder.DominionNode { nodeIndex = 1 };
        var a = new NGUIDominionPathFinder.DominionNode { nodeIndex = 2 };
        var b = new NGUIDominionPathFinder.DominionNode { nodeIndex = 3 };
        start.bridgeSet.Add(a);
        start.bridgeSet.Add(b);
        a.bridgeSet.Add(b);
        var finder = new NGUIDominionPathFinder();

        Assert.True(finder.FindPath(start, b));

        Assert.Equal(new[] { 3, 1 }, finder.GetPathNodeList().Select(n => n.nodeIndex).ToArray());
        Assert.Equal("FindNode(1,3) = 1 => 3", finder.ToString());
    }

    // the school slot's widgets, by the names the screen looks them up by
    static readonly (string path, Type type)[] SlotWidgets =
    {
        ("UIAdjutantCardPlace", typeof(UIWidget)), ("PanelCardOverlay", typeof(UIPanel)), ("PanelCardOverlay/LabelCardOverlay", typeof(UILabel)),
        ("PanelCardOverlay/ButtonEmptyCard", typeof(UIButton)), ("PanelCardOverlay/TextureEmptyCardLock", typeof(UITexture)),
        ("PanelCardOverlay/ProgressChangeSkill", typeof(UIProgressBar)), ("PanelCardOverlay/ProgressChangeSkill/TextureProgressBG", null),
        ("PanelCardOverlay/ProgressChangeSkill/TextureProgressBG/TextureThumb", typeof(UITexture)),
        ("PanelCardOverlay/ProgressChangeSkill/TextureProgressBG/LabelProgress", typeof(UILabel)), ("PanelCardOverlay/ButtonCardRelease", typeof(UIButton)),
        ("TextureRubyPrice", typeof(UITexture)), ("TextureRubyPrice/LabelRubyPrice", typeof(UILabel)), ("TextureGoldPrice", typeof(UITexture)),
        ("TextureGoldPrice/LabelGoldPrice", typeof(UILabel)), ("ButtonCompleteImmeidate", typeof(UIButton)), ("ButtonCancel", typeof(UIButton)),
        ("BuyPanel", null), ("BuyPanel/ButtonBuy", typeof(UIButton)), ("ButtonChangeSkillComplete", typeof(UIButton)),
    };

    // a change running in the school's first slot, open until it ends: its finish button shows
    [Fact]
    public void ASchoolChangeThatEndsWhileOpenShowsItsFinishButton()
    {
        GameHost.Start();
        GameHost.ReadShippedTable("FaceAlphaTable.txt", () => MainController.dataMgr.ReadFaceAlphaTable(true));
        MainController.dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        DataManager.AddAdjutant(new stAdjutant { strID = "s1", strDefaultKey = "A_3Star_Lancer", iLv = 1, EquipItem = new stAdjutantEquipItem[2] });
        DataManager.m_mapAdjutant["A_3Star_Lancer"] = new stAdjutantData { strKey = "A_3Star_Lancer", name = "Lancer", nAdjutant_ShowType = 1, illustration = "Face_A_3Star_Lancer" };
        var school = new GameObject("school").AddComponent<NGUIDominionMainSchoolChangeSkill>();
        school.adjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCardFrame");
        for (int i = 0; i < school.adjutantSchoolContainer.Length; i++)
        {
            school.adjutantSchoolContainer[i] = new GameObject("Slot" + i).AddComponent<UIWidget>();
            school.adjutantSchoolContainer[i].transform.parent = school.transform;
            foreach (var (path, type) in SlotWidgets)
            {
                int cut = path.LastIndexOf('/');
                var go = new GameObject(path.Substring(cut + 1));
                if (type != null) go.AddComponent(type);
                go.transform.parent = cut < 0 ? school.adjutantSchoolContainer[i].transform : school.adjutantSchoolContainer[i].transform.Find(path.Substring(0, cut));
            }
        }
        // the change ends a second and a half from now (the screen counts 30 seconds past the server's end)
        var running = new[] { new stAdjutantSchool { uid = "s1", timeComplete = DataManager.dtNow.AddSeconds(-28.5) }, new stAdjutantSchool { uid = "" } };
        school.SetSchoolInfo(new stDominion { AdjutantSchool = running }, new stDominionData(), running);
        GameObject finish = school.adjutantSchoolContainer[0].transform.Find("ButtonChangeSkillComplete").gameObject;
        Assert.False(finish.activeSelf);

        Assert.True(GameHost.RunUntil(() => finish.activeSelf, 5000));
        Assert.False(school.adjutantSchoolContainer[0].transform.Find("ButtonCancel").gameObject.activeSelf);
    }
}
