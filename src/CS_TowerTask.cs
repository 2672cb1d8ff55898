/*
 * Runs a ladder task that stacks the participating kids in a column above the zone. Their position
 * and rotation are frozen, and then the tree's climb-down animation starts. EndTask frees each kid
 * except for X and Z rotation before the base cleanup.
 */
using System.Collections.Generic;
using UnityEngine;

public class CS_TowerTask : CS_BaseTask
{
    public Animator treeAnimator;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void PerformTask(List<KidNavTest> kidList)
    {
        base.PerformTask(kidList);

        for (int i = 0; i < kidList.Count; i++)
        {
            kidList[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation |
                RigidbodyConstraints.FreezePositionX |
                RigidbodyConstraints.FreezePositionY |
                RigidbodyConstraints.FreezePositionZ;

            // Each kid sits 0.95 units above the one before: the kid at index 2 lands 1.9 units
            // above the zone's origin.
            kidList[i].transform.position = transform.position + new Vector3(0, 0.95f*i, 0);


        }
        treeAnimator.SetTrigger("ClimbDown");
        treeAnimator.SetBool("IsInTree", false);
    }

    public override void EndTask()
    {
        foreach (KidNavTest kid in taskKidList)
        {
            kid.GetComponent<Rigidbody>().constraints =
                RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
        base.EndTask();
    }

    public override TaskZoneType GetZoneType() { return TaskZoneType.Ladder; }
}
