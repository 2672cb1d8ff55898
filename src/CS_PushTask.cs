/*
 * Runs a push task that needs one kid per push spot. PerformTask snaps each kid onto its spot,
 * parents it there so it follows the spot's movement, and triggers the rock animation. EndTask
 * unparents the task's kids before the base cleanup, and PushComplete frees each of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CS_PushTask : CS_BaseTask
{
    public List<Transform> pushSpot;

    [Tooltip("Must have an animation called 'RockMoving00' ")]
    public Animator animator;

    protected override void Awake()
    {
        requiredAmountOfKids = pushSpot.Count;

        base.Awake();
    }

    public override void PerformTask(List<KidNavTest> kidList)
    {
        base.PerformTask(kidList);

        // The loop runs over the spots, not the list, so kidList must hold at least pushSpot.Count
        // kids. Any extra kids are not placed.
        for (int i = 0; i < pushSpot.Count; i++)
        {
            kidList[i].transform.position = (pushSpot[i].position);
            kidList[i].transform.rotation = (pushSpot[i].rotation);

            kidList[i].transform.SetParent(pushSpot[i]);
        }

        animator.SetTrigger("Play");
    }

    public override void EndTask()
    {
        for (int i = 0; i < taskKidList.Count; i++)
        {
            taskKidList[i].transform.parent = null;
        }

        base.EndTask();
    }

    public override TaskZoneType GetZoneType() { return TaskZoneType.Push; }

    public void PushComplete()
    {
        foreach(KidNavTest kid in taskKidList)
        {
            kid.GetFreed(1.9f);
        }
    }
}
