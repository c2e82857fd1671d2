// The tutorial's screens as the engine's editor saved them: the dialog scene the title opens for a
// new account, and the battle screen the tutorial plays (its HUD, joystick and skill buttons).
using System;
using UnityEngine;

public static partial class StartScene
{
    // n children of parent named name + 1..n (format: "{0}", "{0:D2}"), each with the script T
    static T[] Children<T>(GameObject parent, string name, int n, string format = "{0}", params Type[] more) where T : Component
    {
        var list = new T[n];
        for (int i = 0; i < n; i++)
        {
            var types = new Type[more.Length + 1];
            types[0] = typeof(T);
            more.CopyTo(types, 1);
            list[i] = Resources.PrefabChild(parent, name + string.Format(format, i + 1), types).GetComponent<T>();
        }
        return list;
    }

    // what the code links at run time (the scene's fighters, the scene above or below it) is not
    // saved with the prefab: the editor leaves these fields empty
    static void NotSaved(Component script, params string[] fields)
    {
        foreach (string name in fields)
        {
            var f = script.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy)
                ?? typeof(UIController).GetField(name);
            if (f.GetValue(script) is Component c && c.gameObject != script.gameObject) UnityEngine.Object.DestroyImmediate(c.gameObject);
            f.SetValue(script, null);
        }
    }

    static partial void RegisterTutorial()
    {
        scenes[E_SCENE.eSCENE_DIALOG] = "UIScenes/Dialog";
        Resources.RegisterPrefab("UIScenes/Dialog", dialog =>
        {
            NotSaved(Resources.PrefabChild(dialog, "", typeof(DialogScene)).GetComponent<DialogScene>(), "childController", "parentController");
        });

        // the tutorial stage's level: its objects under RootObject, which the battle takes over
        EngineLoop.RegisterScene("Tutorial", () => new GameObject("RootObject"));

        scenes[E_SCENE.eSCENE_GAME_PLAY] = "UIScenes/GamePlay";
        Resources.RegisterPrefab("UIScenes/GamePlay", play =>
        {
            // the battle screen is a UI root of its own, over the stage's level
            GamePlayScene scene = Resources.PrefabChild(play, "", typeof(GamePlayScene), typeof(UIRoot)).GetComponent<GamePlayScene>();
            NotSaved(scene, "childController", "parentController", "player", "currentMount", "myHuman", "enemyHuman", "escortWagon", "cartTrigger",
                "m_PlayerBuffTargetMob", "incubatorHuman", "m_cMyMob", "item3D");
            GamePlayScene.NGUIWidget ui = scene.ui;
            // the UI camera the buttons and the joystick measure the screen with
            Resources.PrefabChild(ui.uiCamera.gameObject, "", typeof(Camera));
            Resources.PrefabChild(scene.joystick.ParentCamera.gameObject, "", typeof(Camera));
            // saved assets: the damage numbers' font, the thunder's light curve, the hero face's material
            scene.damageFont.font._font = new Font { material = new Material(Shader.Find("TELMELIX/Dynamic Font")) };
            scene.thunder.curve = new AnimationCurve();
            ui.CharFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            // the adjutant PVP panel is the AdjutantPVPContainer's, taken when an adjutant battle starts
            UnityEngine.Object.DestroyImmediate(ui.adjutantPVPGameUI.gameObject);
            ui.adjutantPVPGameUI = null;
            // the adjutants' two slots: face, HP and level
            ui.AdjutantContainer = Children<UIWidget>(play, "AdjutantContainer", 2);
            foreach (UIWidget slot in ui.AdjutantContainer)
            {
                Resources.PrefabChild(slot.gameObject, "UIAdjutantContainer/TextureCharBG/TextureAdjutantFace", typeof(UITexture));
                Resources.PrefabChild(slot.gameObject, "ProgressAdjutantHP", typeof(UIProgressBar));
                Resources.PrefabChild(slot.gameObject, "LvLabel", typeof(UILabel));
            }
            // the joystick: its base, its knob and the area that takes the touch
            scene.joystick.objBG = new[] { Resources.PrefabChild(scene.joystick.gameObject, "JoystickBG", typeof(UITexture)),
                Resources.PrefabChild(scene.joystick.gameObject, "JoystickTarget", typeof(UITexture)),
                Resources.PrefabChild(scene.joystick.gameObject, "JoystickArea", typeof(BoxCollider)) };
            // the attack and defence buttons, and the four skill buttons with their cool time, lock and effect
            foreach (string button in new[] { "ButtonCommonAttack", "ButtonDefence", "ButtonDefencePVP" })
                Resources.PrefabChild(play, "ContolContainer/" + button, typeof(UITexture), typeof(NGUIInputImmediate));
            ui.SkillButtonContainer = Children<UIWidget>(ui.ContolContainer.gameObject, "SkillButtonContainer", 4, "{0:D2}", typeof(UITexture), typeof(NGUIInputImmediate));
            for (int i = 0; i < 4; i++)
            {
                string n = string.Format("{0:D2}", i + 1);
                GameObject slot = ui.SkillButtonContainer[i].gameObject;
                foreach (string t in new[] { "ButtonSkill" + n, "ButtonSkill" + n + "_Greyscale", "PrgoressSkillThumb" + n, "TextureButtonFX" + n, "TextureLock" + n })
                    Resources.PrefabChild(slot, t, typeof(UITexture));
                Resources.PrefabChild(slot, "ProgressSkillCool" + n, typeof(UIProgressBar));
                Resources.PrefabChild(slot, "LabelSkillTime" + n, typeof(UILabel));
            }
        });
    }
}
