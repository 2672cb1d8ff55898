/*
 * Runs a bridge task that places one kid per saw spot, then enables the real bridge collider. Each
 * placed kid is frozen in position and rotation, and its collider becomes a trigger. EndTask
 * restores those settings on every task kid and disables the bridge collider again, so the bridge
 * is solid only while the task runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CS_TreeBridgeTask : CS_BaseTask
{
    public List<Transform> kidSawSpot;
    public Collider realBridgeCollider;
    protected override void Awake()
    {
        requiredAmountOfKids = kidSawSpot.Count;

        // The bridge collider starts off, so nothing can stand on the bridge until PerformTask
        // enables it.
        realBridgeCollider.enabled = false;
        
        base.Awake();
    }

    public override void PerformTask(List<KidNavTest> kidList)
    {
        base.PerformTask(kidList);

        for (int i = 0; i < kidSawSpot.Count; i++)
        {
            kidList[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation |
                RigidbodyConstraints.FreezePositionX |
                RigidbodyConstraints.FreezePositionY |
                RigidbodyConstraints.FreezePositionZ;

            kidList[i].GetComponent<Collider>().isTrigger = true;
            kidList[i].transform.position = kidSawSpot[i].position;
            kidList[i].transform.rotation = kidSawSpot[i].rotation;
        }

        realBridgeCollider.enabled = true;
    }

    public override void EndTask()
    {
        for (int i = 0; i < taskKidList.Count; i++)
        {
            taskKidList[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            taskKidList[i].GetComponent<Collider>().isTrigger = false;
        }

        realBridgeCollider.enabled = false;
        base.EndTask();
    }

    public override TaskZoneType GetZoneType() { return TaskZoneType.Bridge; }
}
