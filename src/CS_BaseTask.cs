/*
 * Base class of the tasks that task zones run. PerformTask copies the kid list, ties each kid to
 * this task and stops its navigation agent. EndTask unties each kid, makes it rallyable again,
 * puts it back in line and resets the CS_TaskZone that Awake found on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public enum TaskZoneType
{
    Push,
    Ladder,
    Bridge
}

public abstract class CS_BaseTask : MonoBehaviour
{
    public int requiredAmountOfKids;

    protected List<KidNavTest> taskKidList = new List<KidNavTest>();

    private CS_TaskZone taskZone;
    private bool taskRunning;

    protected virtual void Awake()
    {
        taskZone = GetComponent<CS_TaskZone>();
    }

    public int GetRequiredAmountOfKids() { return requiredAmountOfKids; }

    public bool IsTaskRunning() { return taskRunning; }

    public abstract TaskZoneType GetZoneType();

    public virtual void PerformTask(List<KidNavTest> kidList)
    {
        taskRunning = true;
        // The list is copied, so later changes to the caller's list leave the task's kids
        // unchanged.
        taskKidList = new List<KidNavTest>(kidList);

        foreach (KidNavTest kid in taskKidList)
        {
            kid.participatingTask = this;
            kid.SetNavAgentActivity(false);
        }
    }

    // called by the task's animation event
    public virtual void EndTask()
    {
        foreach (KidNavTest kid in taskKidList)
        {
            kid.participatingTask = null;
            kid.canBeRallied = true;
            kid.PlaceInLine();
        }

        taskKidList.Clear();
        taskRunning = false;
        taskZone.ResetZone();
    }
}
