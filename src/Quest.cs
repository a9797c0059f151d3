/*
 * Tracks a quest's stages in strict order and saves completion in PlayerPrefs.
 * OnQuestStageComplete accepts only the stage right after the last completed one and fires its
 * event; any other stage fires that stage's fail event instead. Awake restores a saved, completed
 * quest by setting the stage to completePartId and firing onQuestComplete, unless showImmediately
 * is on. SetQuestComplete writes the flag and fires the matching event.
 */
using UnityEngine;
using UnityEngine.Events;

public class Quest : MonoBehaviour
{
    private const int QUEST_NOT_COMPLETE = 0;
    private const int QUEST_COMPLETE = 1;
    private const int STAGE_NONE = -1;

    public int questId;
    public int completePartId;
    public bool showImmediately;

    [Space]
    public UnityEvent onInitialize;
    public UnityEvent onQuestComplete;

    [Header("Stages")]
    public UnityEvent[] onStageComplete;
    public UnityEvent[] onStageCompleteFail;

    /// <summary>
    /// -1 means no stage is done yet, so stage 0 is the first one accepted.
    /// </summary>
    private int completedStage = STAGE_NONE;

    private string PrefsTag
    {
        get
        {
            return string.Format("quest:{0}_complete", questId);
        }
    }

    private void Awake()
    {
        if (PlayerPrefs.GetInt(PrefsTag, QUEST_NOT_COMPLETE) == QUEST_COMPLETE && !showImmediately)
        {
            completedStage = completePartId;

            onQuestComplete.Invoke();
        }
        else
        {
            completedStage = STAGE_NONE;
            onInitialize.Invoke();
        }

        // The listener is added after the invocation above, so the log only appears for later
        // completions.
        onQuestComplete.AddListener(() => { Debug.Log(string.Format("Quest {0} Completed!", questId)); });
    }

    public void OnQuestStageComplete(int id)
    {
        // Ids outside onStageComplete are dropped silently, with no fail event.
        if (id < 0 || id >= onStageComplete.Length)
        {
            return;
        }

        // Example: with stage 1 done, id 2 succeeds. Id 1 or 3 fails and invokes
        // onStageCompleteFail[id], if that array is long enough.
        if (id != completedStage + 1)
        {
            Debug.Log(string.Format("Quest {0} part:{1} cannot complete! Current stage {2}", questId, id, completedStage));
            if (id >= 0 && id < onStageCompleteFail.Length)
            {
                onStageCompleteFail[id].Invoke();
            }
        }
        else
        {
            completedStage = id;
            onStageComplete[id].Invoke();
        }
    }

    public void SetQuestComplete(bool value)
    {
        // Only the saved flag changes here; completedStage keeps its value.
        PlayerPrefs.SetInt(PrefsTag, value ? QUEST_COMPLETE : QUEST_NOT_COMPLETE);


        if (value)
        {
            onQuestComplete.Invoke();
        }
        else
        {
            onInitialize.Invoke();
        }
    }
}
