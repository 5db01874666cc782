using UnityEngine;

public class SetTask : MonoBehaviour
{
    public int taskIndex;
    public float delay;
    public Prop_BiomeExpansion biomeExpansion;

    public void SetATask()
    {
        // Forwards the task change only while the parent isle is unexpanded, its next biome is
        // unbought and the current task index is 3.
        if (biomeExpansion.isleParentGenerator.expansionLevel == 0 && !biomeExpansion.isleParentGenerator.nextBiomeBought && TasksManager.instance.taskIndex == 3)
        {
            TasksManager.instance.SetTask(taskIndex, delay);
        }
    }
}
