/*
 * Announces one part of a quest: OnQuestPartComplete logs it and raises onQuestPartComplete with
 * this component's questId and partId.
 */
using UnityEngine;

public class QuestPart : MonoBehaviour {
    public int questId;
    public int partId;

    public event QuestPartDelegate onQuestPartComplete;

    public void OnQuestPartComplete()
    {
        Debug.Log(string.Format("Quest part {0} of quest:{1} Completed!", partId, questId));

        if (onQuestPartComplete != null)
        {
            onQuestPartComplete(questId, partId);
        }
    }
}
