/*
 * Runs a linear tutorial task list in one animated text panel. SetTask only moves forward; after
 * an optional delay it shows the localized description. FinishTask hides the panel only when the
 * given index is the current task, and can start another task after a delay. taskIndex is -1 when
 * no save exists, StartTasks opens task 0, and finishing the last task moves the index past the
 * end. SaveData and LoadData persist the index and finished flag, and both move players with a
 * second biome or an expanded first island up to task 5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using I2.Loc;

public class TasksManager : MonoBehaviour
{
    public static TasksManager instance;
    [System.Serializable]
    public class Task
    {
        public string taskName;
        [TextArea(5,5)]
        public string taskDescription;
    }

    public TextMeshProUGUI taskText;
    public Animator anim;
    public Task[] tasksList;

    public int taskIndex;
    public bool taskFinished;
    /// <summary>
    /// True while the panel is hidden. OnEnable uses it to replay the matching animation, so the
    /// shown or hidden state survives disabling and re-enabling the object.
    /// </summary>
    private bool animState;
    private void Awake()
    {
        instance = this;
    }

    public void SetTask(int _index , float _delay = 0)
    {
        // Forward only: repeated or lower indices are ignored, so a chained FinishTask cannot move
        // the tutorial back.
        if (taskIndex == _index) return;
        if (_index < taskIndex) return;

        taskIndex = _index;
        
        taskFinished = false;
        StartCoroutine(SetTaskDelay(_delay));

    }

    IEnumerator SetTaskDelay(float _delay = 0)
    {
        yield return new WaitForSeconds(_delay);

        // The description text, prefixed with "Tutorial/", serves as the localization term. The
        // raw text is passed as the second argument.
        string _description = LocalizationManager.GetTranslation_TermIfNull("Tutorial/" + tasksList[taskIndex].taskDescription, tasksList[taskIndex].taskDescription);
        print(_description);
        taskText.text = "<wave>" + _description + "</wave>";
        anim.Play("Tasks_Spawn");
        anim.SetBool("Off", false);
        animState = false;
        AudioManager2.instance.PlaySound("NewTask");
    }

    public void FinishTask(int _isCurrTask , int _newTask = -1, float _delay = 1)
    {
        if (taskIndex == _isCurrTask)
        {
            anim.SetBool("Off", true);
            animState = true;
            taskFinished = true;

            if (_newTask != -1)
            {
                StartCoroutine(StartNewTask(_newTask,_delay));
            }

            // Moving one past the last task means later FinishTask calls cannot match it, and
            // LoadData will not reshow it.
            if (taskIndex == tasksList.Length - 1)
            {
                taskIndex = tasksList.Length;
            }
        }
    }

    private void OnEnable()
    {
        if (taskIndex >= 0)
        {
            anim.SetBool("Off", animState);
            if (animState)
            {
                anim.Play("Tasks_Off");
            }
            else
            {
                anim.Play("Tasks_Spawn");
            }
        }
    }

    IEnumerator StartNewTask(int _newTask, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        SetTask(_newTask);
    }

    public void StartTasks()
    {
        SetTask(0,2);
    }

    public void SaveData(ES3File es3File)
    {
        // Players who have reached another biome or expanded their first island are moved up to task
        // 5 if they are behind it, here and again on load.
        if (taskIndex < 5 && (IslandsManager.instance.maxBiomeIndex >= 1 || SaveDataGarden.instance.IPG_List[0].IsleParentGenerator.expansionLevel >=1))
        {
            taskIndex = 5;
        }
        es3File.Save<int>("TasksManager.taskIndex", taskIndex);
        es3File.Save<bool>("TasksManager.showTaskWhenLoad", taskFinished);

    }

    public void LoadData(ES3File es3File)
    {
        // -1 means no saved progress; OnEnable then skips the animation.
        taskIndex = es3File.Load<int>("TasksManager.taskIndex", -1);
        taskFinished = es3File.Load<bool>("TasksManager.showTaskWhenLoad", false);
        // The panel counts as hidden until the delayed SetTaskDelay shows it.
        animState = true;

        if (taskIndex < 5 && (IslandsManager.instance.maxBiomeIndex >= 1 || SaveDataGarden.instance.IPG_List[0].IsleParentGenerator.expansionLevel >=1))
        {
            taskIndex = 5;
        }

        // A finished or out-of-range task is not shown again on load.
        if (taskIndex >= 0 && taskIndex < tasksList.Length && !taskFinished)
        {
            StartCoroutine(SetTaskDelay(2));
        }
    }
}
