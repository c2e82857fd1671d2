/*
 * Sets up a guide panel of three shortcut buttons with localized labels and reports clicks as
 * codes 0, 1 and 2 through onClickBtn. Start fills the labels, turns on the guide check and the
 * three prompt labels, and decides from sDominion._id and DataManager.IsClearStage5() whether the
 * dominion button is usable. A usable button gets an Unlit/Transparent Colored material; an
 * unusable one gets TK/UnlitGrayscale, a half-gray default color and a disabled UIButton. The
 * guide check toggles itself and makes the three guide textures follow it.
 */
using UnityEngine;

public class NGUIResultGuideKaKao : MonoBehaviour
{
    /// <summary>
    /// Serializable so its fields appear and are assigned in the inspector under nguiWidget; each
    /// field used here must be assigned.
    /// </summary>
    [System.Serializable]
    public class NGUIWidget
    {
        public UILabel RebirthSceneMoveShopLabel;
        public UILabel RebirthSceneMoveInvenLabel;
        public UILabel RebirthSceneMoveDominionLabel;

        public UILabel RebirthSceneMoveShopNameLabel;
        public UILabel RebirthSceneMoveInvenNameLabel;
        public UILabel RebirthSceneMoveDominionNameLabel;

        public UITexture RebirthSceneMoveShopGuideTexture;
        public UITexture RebirthSceneMoveInvenGuideTexture;
        public UITexture RebirthSceneMoveDominionGuideTexture;

        public UILabel RebirthSceneGuideLabel;
        public UITexture RebirthSceneGuideCheck;

        public UITexture RebirthSceneMoveDominionTexture;

    }

    public NGUIWidget nguiWidget;

    public delegate void OnClickbtn(int num);
    /// <summary>
    /// Calling a null delegate throws NullReferenceException, so this must be set before any button
    /// is clicked.
    /// </summary>
    public OnClickbtn onClickBtn = null;

    void Start()
    {
        nguiWidget.RebirthSceneMoveShopLabel.text = DataManager.TEXT("Do you want to recruited adjuntant?");
        nguiWidget.RebirthSceneMoveInvenLabel.text = DataManager.TEXT("Do you want to equip weapon?");
        nguiWidget.RebirthSceneMoveDominionLabel.text = DataManager.TEXT("Do you want to place adjutant ?");
        nguiWidget.RebirthSceneMoveShopNameLabel.text = DataManager.TEXT("Adjutant");
        nguiWidget.RebirthSceneMoveInvenNameLabel.text = DataManager.TEXT("EquipWeapon");
        nguiWidget.RebirthSceneGuideLabel.text = DataManager.TEXT("ShowGuide");
        nguiWidget.RebirthSceneMoveDominionNameLabel.text = DataManager.TEXT("Land");

        // The check is forced on while the guide textures keep their scene state; the first click
        // on the check turns it off and hides all three.
        NGUITools.SetActive(nguiWidget.RebirthSceneGuideCheck.gameObject, true);
        NGUITools.SetActive(nguiWidget.RebirthSceneMoveShopLabel.gameObject, true);
        NGUITools.SetActive(nguiWidget.RebirthSceneMoveInvenLabel.gameObject, true);
        NGUITools.SetActive(nguiWidget.RebirthSceneMoveDominionLabel.gameObject, true);

        // The condition is false only when sDominion._id is an empty string. Null or any text goes on to the
        // stage 5 check.
        if (!string.IsNullOrEmpty(DataManager.g_UserData.sDominion._id) || DataManager.g_UserData.sDominion._id == null)
        {
            // Stage 5 decides: cleared enables the button with the colored material, otherwise it
            // is grayed and disabled.
            bool bClear = DataManager.IsClearStage5();

            if (bClear)
            {
                if (nguiWidget.RebirthSceneMoveDominionTexture.material == null || nguiWidget.RebirthSceneMoveDominionTexture.material.shader.name != "TK/Transparent Colored")
                {
                    nguiWidget.RebirthSceneMoveDominionTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                }
                nguiWidget.RebirthSceneMoveDominionTexture.gameObject.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                // A grayscale material is made only when none is set or the current shader has
                // another name, so a grayscale one is kept as it is.
                if (nguiWidget.RebirthSceneMoveDominionTexture.material == null || nguiWidget.RebirthSceneMoveDominionTexture.material.shader.name != "TK/UnlitGrayscale")
                {
                    nguiWidget.RebirthSceneMoveDominionTexture.material = new Material(Shader.Find("TK/UnlitGrayscale"));
                }
                // The texture's object must carry a UIButton; the gray default color is set before
                // the button is disabled.
                nguiWidget.RebirthSceneMoveDominionTexture.gameObject.GetComponent<UIButton>().defaultColor = new Color(0.5f, 0.5f, 0.5f);
                nguiWidget.RebirthSceneMoveDominionTexture.gameObject.GetComponent<UIButton>().isEnabled = false;
            }
        }
        else
        {
            // An empty id takes the gray, disabled path without checking the stage.
            if (nguiWidget.RebirthSceneMoveDominionTexture.material == null || nguiWidget.RebirthSceneMoveDominionTexture.material.shader.name != "TK/UnlitGrayscale")
            {
                nguiWidget.RebirthSceneMoveDominionTexture.material = new Material(Shader.Find("TK/UnlitGrayscale"));
            }
            nguiWidget.RebirthSceneMoveDominionTexture.gameObject.GetComponent<UIButton>().defaultColor = new Color(0.5f, 0.5f, 0.5f);
            nguiWidget.RebirthSceneMoveDominionTexture.gameObject.GetComponent<UIButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// Each handler passes a fixed code to onClickBtn: 0 here, 1 for inventory and 2 for dominion.
    /// </summary>
    public void OnClickRebirthGotoShop()
    {
        onClickBtn(0);
    }

    public void OnClickRebirthGotoInven()
    {
        onClickBtn(1);
    }

    /// <summary>
    /// There is no stage check here. Start has already disabled the button when stage 5 is not
    /// cleared or when sDominion._id is empty.
    /// </summary>
    public void OnClickRebirthGotoDominion()
    {
        //Clear 5 Staage이상만 이동 가능함

        onClickBtn(2);
    }

    public void OnClickRebirGuideCheck()
    {
        // The check is toggled first and read afterwards, so all three guide textures take its new
        // state.
        NGUITools.SetActive(nguiWidget.RebirthSceneGuideCheck.gameObject, !nguiWidget.RebirthSceneGuideCheck.gameObject.activeSelf);
        NGUITools.SetActive(nguiWidget.RebirthSceneMoveShopGuideTexture.gameObject, nguiWidget.RebirthSceneGuideCheck.gameObject.activeSelf);
        NGUITools.SetActive(nguiWidget.RebirthSceneMoveInvenGuideTexture.gameObject, nguiWidget.RebirthSceneGuideCheck.gameObject.activeSelf);
        NGUITools.SetActive(nguiWidget.RebirthSceneMoveDominionGuideTexture.gameObject, nguiWidget.RebirthSceneGuideCheck.gameObject.activeSelf);
    }
}
