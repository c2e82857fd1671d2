/*
 * Runs the assigned click event delegate when the NPC talk is clicked.
 */
using UnityEngine;

public class NGUIDominionQuestExclam : MonoBehaviour {

	public EventDelegate	eventClickQuest;
    public void OnClickNPCTalk(GameObject goClicked)
    {
        if (eventClickQuest != null)
            eventClickQuest.Execute();
    }
}
