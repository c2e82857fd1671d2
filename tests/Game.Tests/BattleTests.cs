// The battle as the game runs it: a hero built by GamePlayScene.InitPlayer from the character
// tables the readers fill, a mob read from the mob table and built by the spawn callback, a normal
// attack through the hit event the animation fires, the defence curve on the enemy's HP, and the
// kill the scene books.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static string TableDir => Path.Combine(EngineLoop.ResourcesFolder, "Table");

    static void Table(string name, params string[] rows)
    {
        Directory.CreateDirectory(TableDir);
        File.WriteAllText(Path.Combine(TableDir, name + ".txt"), string.Join("\n", new[] { "header", "desc" }.Concat(rows)));
    }

    // hero H001: grade 10 has the stat base 100, level 5 adds HP 900, ATT 60, DEF 10 (grade 10, as
    // its mesh name, H001_parts_10, needs no zero padding)
    static DataManager LoadHeroTables(params string[] defines)
    {
        DataManager dataMgr = GameHost.Start();
        var basic = Enumerable.Repeat("0", 53).ToArray();
        basic[0] = "H001"; basic[1] = "\"NONE\""; basic[2] = "\"Hero\""; basic[3] = "\"WI\""; basic[4] = "2";
        basic[36] = "\"NONE\""; basic[38] = "\"NONE\""; basic[39] = "\"NONE\""; basic[47] = "\"Dialog_H001\"";
        Table("CharacterBasic", string.Join("\t", basic));
        Table("CharacterFactor", "H001\t10\t100\t200\t300\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0");
        Table("CharacterLvBonus_H001", "5\t900\t60\t10");
        File.WriteAllText(Path.Combine(TableDir, "StringDefine.txt"), string.Join("\n", new[] { "code\tname", "1\tSWORD", "2\tBOW", "3\tCROSSBOW_SWORD", "4\tBOOK" }.Concat(defines)));
        Table("ETC", "Account\tPromotionUpNeedLand\t-\t1", "Account\tGradeMaxLevel\t-\t" + string.Join("\t", Enumerable.Range(1, 10).Select(g => g * 10)));
        Table("StageList", StageRow());
        dataMgr.ReadTablesFromBundleOrLocal(false);
        // the bundles the patch brings: hero meshes, effects, sounds (their assets placeholders)
        string bundles = Path.Combine(EngineLoop.DataFolder, "Bundles");
        Directory.CreateDirectory(bundles);
        foreach (string b in Bundles)
            File.WriteAllBytes(Path.Combine(bundles, b), new byte[0]);
        dataMgr.LoadBundles();
        // the stage the player picked (stage 101 of episode 3); the scene reads the episode field
        // as its kind, here the main story
        DataManager.SetEpisode("WI", 0, 3);
        MainController.m_nLoadingStageID = 101;
        DataManager.m_kScenarioModeInfo.m_nEpisodeID = (int)Episode_Type.EPISODE_MAIN;
        return dataMgr;
    }

    // one StageList row (69 columns, as StageTests writes it): stage 101 of episode 3
    static string StageRow()
    {
        var row = Enumerable.Repeat("0", 69).ToArray();
        row[0] = "101"; row[4] = "3";
        row[3] = "\"T\""; row[5] = "\"WI\""; row[8] = "\"D\"";
        row[21] = "\"Gem\""; row[23] = "\"NONE\""; row[25] = "\"NONE\"";
        row[27] = "\"0\""; row[28] = "\"S\""; row[29] = "\"C\""; row[31] = "\"NONE\""; row[32] = "\"P\""; row[33] = "\"H\"";
        row[50] = "\"NONE\""; row[51] = "\"NONE\"";
        row[58] = "\"L\""; row[59] = "\"M\""; row[60] = "\"NONE\""; row[61] = "\"0\""; row[62] = "\"0\""; row[67] = "\"N\""; row[68] = "\"NONE\"";
        return string.Join("\t", row);
    }

    static readonly string[] Bundles = { "MobPC.android.bundle", "FX.android.bundle", "Sound_TW.android.bundle" };

    static void DropTables()
    {
        foreach (string b in Bundles)
            File.Delete(Path.Combine(EngineLoop.DataFolder, "Bundles", b));
        foreach (string t in new[] { "CharacterBasic", "CharacterFactor", "CharacterLvBonus_H001", "StringDefine", "ETC", "StageList", "MobTable" })
            File.Delete(Path.Combine(TableDir, t + ".txt"));
    }

    // the battle scene as its prefab holds it, made the current scene as MainController does
    static GamePlayScene EnterBattle()
    {
        Resources.RegisterPrefab("Tests/GamePlay", prefab =>
        {
            Resources.PrefabChild(prefab, "", typeof(GamePlayScene));
            // the damage numbers' prefab holds its font script
            Resources.PrefabChild(prefab.GetComponent<GamePlayScene>().ui.DamageFontPrefab, "", typeof(NGUIDamageFont));
        });
        GamePlayScene scene = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("Tests/GamePlay"))).GetComponent<GamePlayScene>();
        MainController.Instance.uiCurrentScene = scene;
        MainController.eCurSCENE = E_SCENE.eSCENE_GAME_PLAY;
        // a stage's battle (the kind an earlier test's battle may have left set)
        GamePlayScene.nGamePlayType = 0;
        return scene;
    }

    static void LeaveBattle(GamePlayScene scene)
    {
        MainController.eCurSCENE = E_SCENE.eSCENE_NONE;
        Object.DestroyImmediate(scene.gameObject);
        DropTables();
        // the defines read again from an empty table, so that later tests find none of them
        File.WriteAllText(Path.Combine(TableDir, "StringDefine.txt"), "code\tname");
        MainController.dataMgr.ReadTablesFromBundleOrLocal(false);
        File.Delete(Path.Combine(TableDir, "StringDefine.txt"));
    }

    // the hero as GamePlayScene.Starting makes it (its mesh carries an animator and a skinned
    // mesh), then started as the engine's next frame starts it
    static Player Hero(GamePlayScene scene, stCharacter character)
    {
        GameObject mesh = MainController.dataMgr.LoadMobPC("MobPC/H001/H001_parts_10");
        mesh.AddComponent<Animator>();
        mesh.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
        DataManager.CheckSelectedChar = character;
        scene.InitPlayer(DataManager.m_CurrentCharacter, out Player player, 0);
        scene.myPlayer = player;
        player.Init();
        return player;
    }

    // effects as the editor saves them (their lists empty, not missing as on a placeholder)
    static void Effects(params string[] names)
    {
        foreach (string name in names)
        {
            FXScript fx = MainController.dataMgr.LoadFX(name);
            fx.objPlan = new Renderer[0];
            fx.partFX = new ParticleSystem[0];
            fx.objAni = new Animation[0];
        }
    }

    // a mob read from the mob table (47 columns) by ReadMobDataTable, then made by the spawn
    // callback in front of the hero; its model scale is 1.5
    static Enemy Mob(GamePlayScene scene, int hp, int def, int gold = 0)
    {
        if (scene.enemies == null || scene.enemies.Length == 0) scene.InitMob();
        Effects("Blood", "Blood02", "Blood03");
        var row = Enumerable.Repeat("0", 47).ToArray();
        row[0] = "\"M1\""; row[1] = "1"; row[2] = "\"Mob/M1\""; row[5] = "1.5"; row[8] = "\"1,2\""; row[11] = gold.ToString(); row[12] = "4";
        row[15] = "10"; row[38] = "\"0,0,0,0,0,0,0,0\""; row[39] = "\"NONE\"";
        row[27] = def.ToString(); row[28] = hp.ToString();
        Table("MobTable", string.Join("\t", row));
        MainController.dataMgr.ReadMobDataTable(false);
        Assert.True(DataManager.GetMobData("M1", out stMobData data));
        var mesh = new GameObject("MobMesh");
        mesh.AddComponent<Animator>();
        var pos = new stMobPosition { m_Pos = scene.myPlayer.transform.position + scene.myPlayer.transform.forward * 1.5f };
        scene.LoadGenMobCallback(mesh, data, pos, 0, 0);
        Enemy mob = scene.enemies[0];
        Assert.Equal(4, mob.nLevel);
        Assert.Equal(1.5f, mob.transform.localScale.x);
        return mob;
    }

    // the HP a mob has left after a blow of this size (the game adds 0 to 2 points at random
    // before the blow's rule), through the defence curve
    static int[] After(int hp, int def, int hit, System.Func<int, int> blow = null) =>
        Enumerable.Range(0, 3).Select(r => hp - (int)((blow ?? (h => h))(hit + r) * (1.125f - def / (def + 300f)))).Distinct().ToArray();

    [Fact]
    public void AHeroFromTheTablesHitsAMobThroughTheDefenceCurveAndTheKillIsBooked()
    {
        LoadHeroTables();
        GamePlayScene scene = EnterBattle();
        try
        {
            Player hero = Hero(scene, new stCharacter { strKey = "H001", nGrade = 10, nLevel = 5 });
            // grade base + level bonus
            Assert.Equal(1000, hero.nMaxHP);
            Assert.Equal(160, hero.GetATT());
            Assert.Equal(110, hero.GetDEF());

            Enemy mob = Mob(scene, 1000, 300, gold: 7);
            hero.SetAttack(1);
            hero.HitEvent(0);
            int hp = mob.GetHP();
            Assert.Contains(hp, After(1000, 300, 160));

            // a skill hit (as the hit event hands it on) deals the skill's percent of ATT, 150% (the
            // record is the test's: ReadSkillDataTable fills no percent, target or effect names)
            var skill = new stSkillData { nID = 900, nDamage = 150, nEffect_Type = new int[6], fEffect_Value = new float[6],
                strFXDamage = "NONE", strSpellSound = "NONE", strFXSpell = "NONE" };
            mob.Damaged(hero, skill);
            Assert.Contains(mob.GetHP(), After(hp, 300, 240));

            // the next blow takes the mob to 0: it dies and the scene books the kill and its gold
            GamePlayScene.m_vKillMob.Clear();
            mob.SetHP(30);
            hero.SetAttack(2);
            hero.HitEvent(0);
            Assert.Equal(0, mob.GetHP());
            Assert.Equal("M1", ((stKillMob)GamePlayScene.m_vKillMob[0]).strMobName);
            Assert.Equal("7", scene.m_vGamePlaySceneUI.CharGold.text);
        }
        finally { LeaveBattle(scene); }
    }

    [Fact]
    public void EquipmentAndEffectsRaiseTheHerosStatsAndACriticalHitMultipliesTheBlow()
    {
        LoadHeroTables("11\tEF_HP_UP_RATE", "12\tEF_HP_UP", "13\tEF_AP_UP_RATE", "14\tEF_AP_UP", "15\tEF_DP_UP_RATE",
            "17\tEF_CRITICAL_CHANCE_RATE", "18\tEF_CRITICAL_DAMAGE_UP", "19\tEF_CRITICAL_DAMAGE_UP_RATE");
        GamePlayScene scene = EnterBattle();
        try
        {
            var hero = new stCharacter { strKey = "H001", nGrade = 10, nLevel = 5 };
            hero.curEquip[0] = new stItem { nAttack = 40, nDefence = 15, nHP = 70,
                arrEffectType = new[] { 11, 12, 13, 14, 15, 0, 0, 0 }, arrEffectValue = new[] { 20f, 30f, 50f, 5f, 20f, 0f, 0f, 0f } };
            hero.curEquip[1] = new stItem { arrEffectType = new[] { 17, 18, 19, 0, 0, 0, 0, 0 }, arrEffectValue = new[] { 100f, 10f, 50f, 0f, 0f, 0f, 0f, 0f } };
            Player player = Hero(scene, hero);
            // floor(base * rate) + flat effect + equipment
            Assert.Equal(1200 + 30 + 70, player.nMaxHP);
            Assert.Equal(240 + 5 + 40, player.GetATT());
            Assert.Equal(132 + 15, player.GetDEF());

            // a sure critical: the blow times (1.2 + 50%) plus 10
            Enemy mob = Mob(scene, 5000, 0);
            player.SetAttack(1);
            player.HitEvent(0);
            Assert.Contains(mob.GetHP(), After(5000, 0, 285, h => (int)(h * 1.7f + 10)));
        }
        finally { LeaveBattle(scene); }
    }

    // a mob's forward-attached skill lands while it has no target: the hero in its reach is hit
    [Fact]
    public void AForwardAttachedSkillWithNoTargetHitsTheHeroInReach()
    {
        LoadHeroTables("5\tRANGE_ATTACH_FORWARD");
        GamePlayScene scene = EnterBattle();
        try
        {
            Player hero = Hero(scene, new stCharacter { strKey = "H001", nGrade = 10, nLevel = 5 });
            Enemy mob = Mob(scene, 1000, 0);
            mob.target = null;
            mob.skillData = new stSkillData { nID = 900, strAbilityType = 5, nAttackRadius = 3, nAttackDistance = 1, szPrefabName = "RA",
                nEffect_Type = new int[6], fEffect_Value = new float[6], strFXArrow = "NONE", strFXDamage = "NONE", strSpellSound = "NONE", strFXSpell = "NONE" };
            mob.HitEnemy(0);
            Assert.NotNull(hero.GetComponentInChildren<RangeAttacker>());
        }
        finally { LeaveBattle(scene); }
    }

    // a mob as a bare fighter, for the rule's bounds
    static Enemy Bare(int def, int maxHP)
    {
        Enemy mob = new GameObject("Mob").AddComponent<Enemy>();
        mob.nDEF = def;
        mob.nMaxHP = maxHP;
        mob.SetHP(maxHP);
        return mob;
    }

    // a revive skill in the second slot, the first slot's skill used last: the adjutant battle
    // counts the fighter as standing while the revive slot's own uses last
    [Fact]
    public void AReviveLeftIsReadFromTheReviveSkillsOwnSlot()
    {
        GameHost.Start();
        File.WriteAllText(Path.Combine(TableDir, "StringDefine.txt"), "code\tname\n20\tEF_REVIVE");
        MainController.dataMgr.ReadTablesFromBundleOrLocal(false);
        try
        {
            Enemy mob = Bare(0, 500);
            mob.skillInfo[1] = new stSkillData { nID = 2, nEffect_Type = new[] { 20 }, fEffect_Value = new[] { 1f } };
            mob.remainSkillCount[1] = 1;
            mob.SetSkillSlot(0);
            Assert.True(mob.RemainRevive());
            mob.remainSkillCount[1] = 0;
            mob.remainSkillCount[0] = 1;
            Assert.False(mob.RemainRevive());
        }
        finally
        {
            File.WriteAllText(Path.Combine(TableDir, "StringDefine.txt"), "code\tname");
            MainController.dataMgr.ReadTablesFromBundleOrLocal(false);
            File.Delete(Path.Combine(TableDir, "StringDefine.txt"));
        }
    }

    [Fact]
    public void EveryHitDealsAtLeastOneHPStaysInItsBoundsAndNothingDiesAfterThePlayer()
    {
        GameHost.Start();
        var scene = new GameObject("GamePlay").AddComponent<GamePlayScene>();
        MainController.Instance.uiCurrentScene = scene;
        MainController.eCurSCENE = E_SCENE.eSCENE_GAME_PLAY;
        try
        {
            Assert.Equal(1, Bare(100000, 1000).CalcDamaged(2, out bool crit, null, new stSkillData()));

            Enemy mob = Bare(0, 500);
            mob.SetHP(800);
            Assert.Equal(500, mob.GetHP());
            mob.SetHP(-20);
            Assert.Equal(0, mob.GetHP());

            mob.SetHP(300);
            Player player = new GameObject("Player").AddComponent<Player>();
            scene.myPlayer = player;
            player.nHP = 0;
            mob.SetHP(0);
            Assert.Equal(300, mob.GetHP());
            Assert.Equal(0, mob.CalcDamaged(100, out crit, null, new stSkillData()));
        }
        finally
        {
            MainController.eCurSCENE = E_SCENE.eSCENE_NONE;
            Object.DestroyImmediate(scene.gameObject);
        }
    }
}
