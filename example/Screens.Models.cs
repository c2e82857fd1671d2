// The heroes' and mobs' models as the engine's editor saved them in the model bundles, one for each
// hero and mob the shipped tables name: a hero's grade meshes in MobPC ("MobPC/Key/Key_parts_10",
// what character creation, the lobby and the battle load) and in Mob ("Mob/Enemy/Tutorial/
// Key_parts_10", the tutorial's), a mob's mesh in Mob ("Mob/Enemy/" + MobTable's mesh). Each holds
// what the code reads: the animator with its controller (Player.Init takes the root's, Enemy.InitMesh
// a child's), the skinned mesh part (Human.MeshParts; InitFX takes its root bone), the bones the code
// finds by name (Human.FindBone), and a mob's "Shadow" (Enemy.InitMesh).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class StartScene
{
    // the grades a hero's meshes come in: 1 to the account's maximum (ETC Account MaximumGrade)
    const int ModelGrades = 10;

    // a column of a shipped table's rows (its first two lines are headers), without quotes
    static IEnumerable<string> TableColumn(string table, int column)
    {
        string file = Path.Combine(EngineLoop.ResourcesFolder, "Table", table + ".txt");
        if (!File.Exists(file)) yield break;
        int line = 0;
        foreach (string row in File.ReadLines(file))
        {
            string[] cells = row.Split('\t');
            if (line++ < 2 || row.Length == 0 || row[0] == '/' || cells.Length <= column) continue;
            string cell = cells[column].Trim(' ', '"');
            if (cell.Length > 0 && cell != "NONE") yield return cell;
        }
    }

    // a clip of the plain length the stand-in plays, 1 s (its hit at its middle, 0.5 s)
    static AnimationClip Clip(string name, bool loop = false, string hitEvent = null)
    {
        var clip = new AnimationClip { name = name, length = 1f, isLooping = loop };
        if (hitEvent != null) clip.AddEvent(new AnimationEvent { functionName = hitEvent, time = 0.5f });
        return clip;
    }

    // the states the code plays on a fighter (Attacker.STATE_NAME_*), the skills' states (SkillData's
    // animation column), each going back to Ready at its end; death, victory and defeat hold, and so
    // does the versus pose, which the tutorial's boss scene ends itself (TutorialMode.UpdateVersus). An
    // attack's or a skill's clip calls the hit that deals its damage (a hero's skill through
    // SkillHitEvent, a mob's through HitEvent, as Player and Enemy take them)
    static RuntimeAnimatorController FighterController(bool hero)
    {
        var controller = new RuntimeAnimatorController { name = hero ? "Hero_Controller" : "Mob_Controller" };
        controller.AddState(Clip("Ready", loop: true));
        foreach (string name in new[] { "Stand", "Run", "Talk", "Versus" })
            controller.AddState(Clip(name, loop: true));
        foreach (string name in new[] { "Death", "Mountdeath", "Victory", "Lose" })
            controller.AddState(Clip(name));
        foreach (string name in new[] { "Appear", "Wound", "Knockback", "Knockdowning", "Knockdown", "Standup", "Stun", "Groggy",
            "Airborne", "Rolling", "Attackdash", "Blow", "BossMotion", "Strike1", "Strike2", "Strike3", "Dash01", "Dash02" })
            controller.AddState(Clip(name), "Ready");
        for (int i = 1; i <= 10; i++)
            controller.AddState(Clip("Attack" + i, hitEvent: "HitEvent"), "Ready");
        var skills = new List<string> { "SkillC", "DeathBlow_Ready", "DeathBlow" };
        for (int i = 1; i <= 10; i++)
            skills.Add("Skill" + i);
        foreach (string name in TableColumn("SkillData", 55))
            if (!skills.Contains(name)) skills.Add(name);
        foreach (string name in skills)
            controller.AddState(Clip(name, hitEvent: hero ? "SkillHitEvent" : "HitEvent"), "Ready");
        // a mob runs while its "Speed" is up (Enemy.UpdateSpeed sets it) and stands when it drops;
        // a hero plays its run itself
        if (!hero)
        {
            controller.AddTransition("Ready", "Run", "Speed", true, 0.1f);
            controller.AddTransition("Run", "Ready", "Speed", false, 0.1f);
        }
        return controller;
    }

    // the body: its bones (the skeleton's root, pelvis, neck and head, the weapon and arrow props)
    // and its skinned mesh part, under the object that holds the animator
    static void Body(GameObject model)
    {
        string[] bones = { "Bip01", "Bip01/Bip01 Pelvis", "Bip01/Bip01 Pelvis/Bip01 Neck", "Bip01/Bip01 Pelvis/Bip01 Neck/Bip01 Head",
            "Bip01/Bip01 Prop1", "Bip01/Bip01 Prop2" };
        var transforms = new Transform[bones.Length];
        for (int i = 0; i < bones.Length; i++)
            transforms[i] = Resources.PrefabChild(model, bones[i]).transform;
        var part = Resources.PrefabChild(model, "Body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        part.sharedMesh = new Mesh { name = model.name };
        part.sharedMaterial = new Material(Shader.Find("TK/DiffuseAlpha")) { name = model.name };
        part.rootBone = transforms[0];
        part.bones = transforms;
    }

    static RuntimeAnimatorController heroController, mobController;

    static partial void RegisterModels()
    {
        heroController = mobController = null;
        foreach (string key in TableColumn("CharacterBasic", 0))
            for (int grade = 1; grade <= ModelGrades; grade++)
            {
                string name = string.Format("{0}_parts_{1:D2}", key, grade);
                foreach (string path in new[] { "MobPC/" + key + "/" + name, "Mob/Enemy/Tutorial/" + name })
                    Resources.RegisterPrefab(path, hero =>
                    {
                        hero.AddComponent<Animator>().runtimeAnimatorController = heroController ?? (heroController = FighterController(true));
                        Body(hero);
                    });
            }
        foreach (string mesh in TableColumn("MobTable", 2))
            Resources.RegisterPrefab("Mob/Enemy/" + mesh, mob =>
            {
                GameObject model = Resources.PrefabChild(mob, Path.GetFileName(mesh));
                model.AddComponent<Animator>().runtimeAnimatorController = mobController ?? (mobController = FighterController(false));
                Body(model);
                Resources.PrefabChild(mob, "Shadow");
            });
    }
}
