/*
 * Fills the in-game account header with the nickname and level, and sets the leader name and grade
 * only when the first selected character slot holds an id.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;



public class NGUIInGameAccount : MonoBehaviour
{
    public UITexture faceTexture;

    public UILabel lvLabel;
    public UILabel accountNameLabel;
    public UILabel leaderNameLabel;
    public UILabel leaderTierLabel;

    public void Init(stAccount xInfo)
    {
        accountNameLabel.text = xInfo.nickname;
        accountNameLabel.AssumeNaturalSize();
        lvLabel.text = string.Format("Lv.{0}", xInfo.accountLevel);
        lvLabel.AssumeNaturalSize();

        // An empty first slot hides the leader name label, and the tier label is left unchanged
        // then.
        if (string.IsNullOrEmpty(xInfo.SelectedPlayerCharIds[0]))
        {
            NGUITools.SetActive(leaderNameLabel.gameObject, false);
        }
        else
        {
            stCharacter character = DataManager.GetSelectedChar(0);

            leaderNameLabel.text = DataManager.TEXT(xInfo.SelectedPlayerCharIds[0]);
            leaderNameLabel.AssumeNaturalSize();

            leaderTierLabel.text = character.nGrade.ToString();
        }
    }
}
