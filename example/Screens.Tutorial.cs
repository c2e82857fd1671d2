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

    // a tutorial dialog step: its dialog (the Dialog table's row named as the step), tapped on through
    static void TutorialStep(string name, string next, TutorialSceneBase.EUIState ui, string delayCall)
    {
        Resources.RegisterPrefab("TutorialScene/" + name, step =>
        {
            TutorialSceneDialog dialog = Resources.PrefabChild(step, "", typeof(TutorialSceneDialog)).GetComponent<TutorialSceneDialog>();
            dialog.nextTutorialSceneName = next;
            dialog.uiState = ui;
            dialog.SetDialogInfo("", name, true, true, -1f, false, delayCall);
            NGUIDialog box = Resources.PrefabChild(dialog.dialogPrefab, "", typeof(NGUIDialog)).GetComponent<NGUIDialog>();
            // the speakers' faces' saved material
            box.face1texture.material = box.face2texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            foreach (var (button, method) in new[] { (box.dialogBG, "OnClickNext"), (box.skipTexture, "OnClickSkip") })
            {
                Resources.PrefabChild(button.gameObject, "", typeof(BoxCollider), typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(box, method));
            }
        });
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

        // The tutorial's steps (TutorialSceneManager.Init loads them). Their content is the plainest
        // chain the code implies, not the game's own script: 01 starts it; a step the code moves on
        // from itself (04: its dialog's CreateTutorialAdjutant loads the adjutant, whose callback
        // goes to 05; 09: EndMountScene goes to 10; 11: the versus scene goes to 12; 12) has no
        // next, the others go to the following number; 08 (no horse comes without the level's
        // objects) goes on to the auto play, which brings in mob group 2 with the boss. A numbered
        // step is a dialog (the Dialog table's row of its own name); the named steps are what their
        // names say: mob group 2 brought in, mob group 3 held back until the mount scene ends, and
        // the auto play described (TutorialEnableAutoPlay when its dialog ends).
        for (int n = 1; n <= 12; n++)
        {
            string name = string.Format("NGUI_TutorialScene{0:D2}", n);
            string next = n == 8 ? "NGUI_TutorialScene_AutoDesc" : n == 4 || n > 8 && n != 10 ? "" : string.Format("NGUI_TutorialScene{0:D2}", n + 1);
            TutorialSceneBase.EUIState ui = n == 1 ? TutorialSceneBase.EUIState.HIDE_UI_AT_START : n == 8 ? TutorialSceneBase.EUIState.SHOW_UI_AT_END : TutorialSceneBase.EUIState.NONE;
            TutorialStep(name, next, ui, n == 4 ? "CreateTutorialAdjutant" : "");
        }
        TutorialStep("NGUI_TutorialScene_AutoDesc", "NGUI_TutorialScene_GenMob_2", TutorialSceneBase.EUIState.NONE, "TutorialEnableAutoPlay");
        Resources.RegisterPrefab("TutorialScene/NGUI_TutorialScene_GenMob_2", step =>
            Resources.PrefabChild(step, "", typeof(TutorialSceneGenMob)).GetComponent<TutorialSceneGenMob>().targetCount = 2);
        Resources.RegisterPrefab("TutorialScene/NGUI_TutorialScene_BlockGenMob_3", step =>
            Resources.PrefabChild(step, "", typeof(TutorialSceneBlockGenMob)).GetComponent<TutorialSceneBlockGenMob>().mobSEQ = 3);

        // the arrow over the hero that points the tutorial's way (an effect: its mesh)
        Resources.RegisterPrefab("FX/test_arrow", arrow => Resources.PrefabChild(arrow, "Arrow", typeof(MeshRenderer)));

        scenes[E_SCENE.eSCENE_GAME_PLAY] = "UIScenes/GamePlay";
        Resources.RegisterPrefab("UIScenes/GamePlay", play =>
        {
            // the battle screen is a UI root of its own, over the stage's level
            GamePlayScene scene = Resources.PrefabChild(play, "", typeof(GamePlayScene), typeof(UIRoot)).GetComponent<GamePlayScene>();
            NotSaved(scene, "childController", "parentController", "player", "currentMount", "myHuman", "enemyHuman", "escortWagon", "cartTrigger",
                "m_PlayerBuffTargetMob", "incubatorHuman", "m_cMyMob", "item3D");
            GamePlayScene.NGUIWidget ui = scene.ui;
            // what a won battle carries on to the reward and result (the hero, the shared GUI),
            // which the result takes over by its name
            scene.dontDestroy.name = "RootObject";
            // the UI camera the buttons and the joystick measure the screen with
            Resources.PrefabChild(ui.uiCamera.gameObject, "", typeof(Camera));
            Resources.PrefabChild(scene.joystick.ParentCamera.gameObject, "", typeof(Camera));
            // the camera that follows the hero (the battle's main camera)
            Resources.PrefabChild(scene.playerCamera.gameObject, "", typeof(Camera));
            scene.mainCamera.gameObject.tag = "MainCamera";
            // saved assets: the damage numbers' font, the thunder's light curve, the hero face's material
            scene.damageFont.font._font = new Font { material = new Material(Shader.Find("TELMELIX/Dynamic Font")) };
            scene.thunder.curve = new AnimationCurve();
            ui.CharFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            // the boss's entrance effect, turned to the camera
            Resources.PrefabChild(scene.preBossEffectPutPos, "Effect", typeof(SmoothLookAtCam));
            // the hero's fall in a stage: the rebirth offer (go on for rubies, or give up), its
            // guide, and the revive effect over the hero, turned to the camera
            PrefabButton(ui.RebirthScene.gameObject, "ButtonContinue", scene, "OnClickSenarioModeGameOverContinue");
            PrefabButton(ui.RebirthScene.gameObject, "ButtonGiveUp", scene, "OnClickSenarioModeGameOverGiveUp");
            PrefabButton(ui.GiveUpButton.gameObject, "", scene, "OnClickGiveupButton");
            ui.RebirthScene.gameObject.SetActive(false);
            UnityEngine.Object.DestroyImmediate(ui.RebirthGuideObj);
            ui.RebirthGuideObj = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_RebirthGuide");
            Resources.PrefabChild(scene.m_pReviveEffect, "Effect", typeof(SmoothLookAtCam));
            // the event popup a lost stage may open before its game over (the lobby's)
            UnityEngine.Object.DestroyImmediate(ui.eventPopupPrefab);
            ui.eventPopupPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_EventPopup");
            // the adjutant PVP panel is the AdjutantPVPContainer's, taken when an adjutant battle starts
            UnityEngine.Object.DestroyImmediate(ui.adjutantPVPGameUI.gameObject);
            ui.adjutantPVPGameUI = null;
            NGUIAdjutantPVPGameUI adjutantPVP = Resources.PrefabChild(ui.AdjutantPVPContainer.gameObject, "", typeof(NGUIAdjutantPVPGameUI)).GetComponent<NGUIAdjutantPVPGameUI>();
            adjutantPVP.miniProgressBarPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AdjutantPVPHPBar");
            adjutantPVP.leadershipPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AdjutantPVPLeadership");
            adjutantPVP.skillDialogPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AdjutantPVPSkillDialog");
            adjutantPVP.reslutPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantPVPResult");
            // each side's marks of the rounds it won
            for (int i = 0; i < 3; i++)
            {
                adjutantPVP.myWinCheckIcon[i] = Part<UITexture>(adjutantPVP.myWinCheck, "Win" + i);
                adjutantPVP.otherWinCheckIcon[i] = Part<UITexture>(adjutantPVP.otherWinCheck, "Win" + i);
            }
            // the tutorial's result: the end text scrolled up over the map, then character creation
            NGUITutorialResult result = Resources.PrefabChild(ui.TutorialGameResultPrefab, "", typeof(NGUITutorialResult)).GetComponent<NGUITutorialResult>();
            result.fadeDuration = result.eventFadeDuration = 1f;
            result.scrollDuration = 8f;
            result.eventDuration = 2f;
            // the hero battle's result (Screens.HeroBattle.cs)
            ui.HeroResultPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_HeroResult");
            // the camera a won hero battle turns to the hero: the look-at that follows its neck
            Resources.PrefabChild(scene.cameraClearPrefab, "Camera", typeof(Camera), typeof(SmoothLookAtCam));
            // the stage's name shown as a scenario starts
            Resources.PrefabChild(ui.scenarioStartFxContainer, "", typeof(NGUIScenarioStartEffect));
            // the damage number shown over a hit
            Resources.PrefabChild(ui.DamageFontPrefab, "", typeof(NGUIDamageFont));
            // the adjutants' slots (two in a battle, five in the raid and the wave, which turn the last three on):
            // face (with its saved material), HP and level
            ui.AdjutantContainer = Children<UIWidget>(play, "AdjutantContainer", 5);
            foreach (UITexture face in ui.AdjutantTexture ?? new UITexture[0])
                UnityEngine.Object.DestroyImmediate(face.gameObject);
            ui.AdjutantTexture = new UITexture[5];
            for (int i = 0; i < 5; i++)
            {
                UIWidget slot = ui.AdjutantContainer[i];
                ui.AdjutantTexture[i] = Resources.PrefabChild(slot.gameObject, "UIAdjutantContainer/TextureCharBG/TextureAdjutantFace", typeof(UITexture)).GetComponent<UITexture>();
                ui.AdjutantTexture[i].material = new Material(Shader.Find("Unlit/Transparent Colored"));
                Resources.PrefabChild(slot.gameObject, "ProgressAdjutantHP", typeof(UIProgressBar));
                Resources.PrefabChild(slot.gameObject, "LvLabel", typeof(UILabel));
                slot.gameObject.SetActive(i < 2);
            }
            // the joystick: its base, its knob and the area that takes the touch
            scene.joystick.objBG = new[] { Resources.PrefabChild(scene.joystick.gameObject, "JoystickBG", typeof(UITexture)),
                Resources.PrefabChild(scene.joystick.gameObject, "JoystickTarget", typeof(UITexture)),
                Resources.PrefabChild(scene.joystick.gameObject, "JoystickArea", typeof(BoxCollider)) };
            // the attack and defence buttons, and the four skill buttons with their cool time, lock and effect
            foreach (string button in new[] { "ButtonCommonAttack", "ButtonDefence", "ButtonDefencePVP" })
                Resources.PrefabChild(play, "ContolContainer/" + button, typeof(UITexture), typeof(NGUIInputImmediate));
            ui.SkillButtonContainer = Children<UIWidget>(ui.ContolContainer.gameObject, "SkillButtonContainer", 4, "{0:D2}", typeof(UITexture), typeof(NGUIInputImmediate));
            // the attack and skill buttons hand the touches they feel to the battle
            Resources.PrefabChild(play, "ContolContainer/ButtonCommonAttack").GetComponent<NGUIInputImmediate>().MessageEvent = new EventDelegate(scene, "OnClickInputImmediate");
            foreach (UIWidget button in ui.SkillButtonContainer)
                button.GetComponent<NGUIInputImmediate>().MessageEvent = new EventDelegate(scene, "OnClickInputImmediate");
            for (int i = 0; i < 4; i++)
            {
                string n = string.Format("{0:D2}", i + 1);
                GameObject slot = ui.SkillButtonContainer[i].gameObject;
                foreach (string t in new[] { "ButtonSkill" + n, "ButtonSkill" + n + "_Greyscale", "PrgoressSkillThumb" + n, "TextureButtonFX" + n, "TextureLock" + n })
                    Resources.PrefabChild(slot, t, typeof(UITexture));
                Resources.PrefabChild(slot, "ProgressSkillCool" + n, typeof(UIProgressBar));
                Resources.PrefabChild(slot, "LabelSkillTime" + n, typeof(UILabel));
            }
            // the PVP panel: each side's three sub slots with their "on" texture, the time and player infos
            ui.PVPPlayer01Sub = Children<UITexture>(ui.PVPContainer.gameObject, "PVPPlayer01Sub", 3);
            ui.PVPPlayer02Sub = Children<UITexture>(ui.PVPContainer.gameObject, "PVPPlayer02Sub", 3);
            ui.PVPTimeInfo = Children<UIWidget>(ui.PVPContainer.gameObject, "PVPTimeInfo", 3);
            ui.PVPPlayerInfo = Children<UIWidget>(ui.PVPContainer.gameObject, "PVPPlayerInfo", 3);
            // the PVP battle's dialog panel (the sides' lines and the showdown)
            NGUIDialogPVP dialog = Resources.PrefabChild(ui.prefabPVPDialog, "", typeof(NGUIDialogPVP)).GetComponent<NGUIDialogPVP>();
            // the showdown's two gauges and damage labels, one a side
            dialog.progressGage = Children<UIProgressBar>(dialog.showdownContainer.gameObject, "progressGage", 2);
            dialog.damageLabel = Children<UILabel>(dialog.showdownContainer.gameObject, "damageLabel", 2);
            Resources.PrefabChild(ui.prefabPVPRound, "", typeof(NGUIPVPRound));
            // the PVP battle's mount camera: the look-at that follows the rider's neck
            Resources.PrefabChild(scene.mountCamPrefab, "Camera", typeof(Camera), typeof(SmoothLookAtCam));
            // the saved materials the PVP panel's hero and adjutant faces copy
            ui.playerFaceMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
            ui.adjutantFaceMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
            for (int i = 0; i < 3; i++)
            {
                Resources.PrefabChild(ui.PVPPlayer01Sub[i].gameObject, "TextureSubOn", typeof(UITexture));
                Resources.PrefabChild(ui.PVPPlayer02Sub[i].gameObject, "TextureSubOn", typeof(UITexture));
            }
        });
    }
}
