// The battle rules on fighters the game builds: an enemy's defence curve and the floor of one
// point, its HP bounds, and that nothing dies once the local player is down.
using UnityEngine;
using Xunit;

public class BattleTests
{
    // the battle scene as the current scene, the way MainController switches to it
    static GamePlayScene EnterBattle()
    {
        GameHost.Start();
        var scene = new GameObject("GamePlay").AddComponent<GamePlayScene>();
        MainController.Instance.uiCurrentScene = scene;
        MainController.eCurSCENE = E_SCENE.eSCENE_GAME_PLAY;
        return scene;
    }

    static void LeaveBattle(GamePlayScene scene)
    {
        MainController.eCurSCENE = E_SCENE.eSCENE_NONE;
        Object.DestroyImmediate(scene.gameObject);
    }

    static Enemy Mob(int def, int maxHP)
    {
        Enemy mob = new GameObject("Mob").AddComponent<Enemy>();
        mob.nDEF = def;
        mob.nMaxHP = maxHP;
        mob.SetHP(maxHP);
        return mob;
    }

    [Fact]
    public void DefenceScalesAHitAndEveryHitDealsAtLeastOne()
    {
        GamePlayScene scene = EnterBattle();
        try
        {
            Enemy mob = Mob(300, 1000);
            // 100 * (1.125 - 300 / (300 + 300)) = 62.5
            Assert.Equal(62, mob.CalcDamaged(100, out bool crit, null, new stSkillData()));
            Assert.False(crit);
            // no defence: the hit is raised by an eighth
            Assert.Equal(112, Mob(0, 1000).CalcDamaged(100, out crit, null, new stSkillData()));
            Assert.Equal(1, Mob(100000, 1000).CalcDamaged(2, out crit, null, new stSkillData()));
        }
        finally { LeaveBattle(scene); }
    }

    [Fact]
    public void HPStaysInItsBoundsAndNothingDiesAfterThePlayer()
    {
        GamePlayScene scene = EnterBattle();
        try
        {
            Enemy mob = Mob(0, 500);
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
            Assert.Equal(0, mob.CalcDamaged(100, out bool crit, null, new stSkillData()));
        }
        finally { LeaveBattle(scene); }
    }
}
