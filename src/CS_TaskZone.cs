/*
 * Collects kids for the task component on the same object and shows a "count/required" label. A
 * kid that is not in line enters only if the game manager has the task's ability. The first kid
 * must also bring a long enough line; it then requests reinforcements for the rest. Each added kid
 * is frozen and counted, and PerformTask runs on the collected list once the count reaches the
 * requirement. A kid leaving before a task claims it is put back in line.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CS_TaskZone : MonoBehaviour
{
    private TextMeshPro textMesh;
    private CS_BaseTask baseTask;
    private List<KidNavTest> kidsInZone = new List<KidNavTest>();

    private void Start()
    {
        // if the TaskZone has a BaseTask, reference it
        // if not, then throw an error to the console
        baseTask = GetComponent<CS_BaseTask>();
        if (baseTask == null)
        {
            Debug.LogException(new System.Exception("You have to add a BaseTask component to the TaskZone for it to work."), this);
            
        }

        // get the TextMeshPro component in the children
        textMesh = GetComponentInChildren<TextMeshPro>();

        UpdateText();
    }

    private void EnterZone(KidNavTest kid)
    {
        if (baseTask.IsTaskRunning())
        {
            return;
        }

        if (kidsInZone.Count < 1)
        {
            // The first kid needs a line size of at least the requirement. With a requirement of
            // 3, AskForLineSize must return more than 2, and 2 reinforcements are then asked for.
            if(kid.AskForLineSize() > baseTask.requiredAmountOfKids - 1)
            {
                kid.canBeRallied = false;
                AddKidToZone(kid);
                kid.GetReinforcements(baseTask.requiredAmountOfKids - 1, this);
            }
            else
            {
                Debug.Log("You need more children");
                return;
            }
        }
        else
        {
            AddKidToZone(kid);
        }
    }

    public void AddKidToZone(KidNavTest kid)
    {
        kid.RemoveFromLine();
        kid.StopFlailing();
        kid.isThrown = false;
        kid.returnToLineTimer = 0f;
        kid.GetComponent<Rigidbody>().isKinematic = true;
        kidsInZone.Add(kid);
        kid.GetComponent<Rigidbody>().velocity = Vector3.zero;
        kid.SetNavPrio(1);
        UpdateText();

        // Later arrivals through EnterZone are turned away by the IsTaskRunning check once the
        // task starts.
        if (kidsInZone.Count >= baseTask.GetRequiredAmountOfKids())
        {
            baseTask.PerformTask(kidsInZone);
        }
    }

    private void LeaveZone(KidNavTest kid)
    {
        if (kidsInZone.Contains(kid))
        {
            kidsInZone.Remove(kid);
            // A kid already taken by a task stays put; only unassigned kids update the label and
            // rejoin the line if they are out of it.
            if (kid.participatingTask == null)
            {
                UpdateText();
                if (!kid.isInLine)
                {
                    kid.PlaceInLine();
                }
            }
        }
    }

    public void ResetZone()
    {
        UpdateText();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Kid"))
        {
            KidNavTest kidRef = other.GetComponent<KidNavTest>();
            if (kidRef.isInLine == false)
            {
                if (CS_GameManager.Instance.HasAbility(baseTask.GetZoneType()))
                {
                    EnterZone(kidRef);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Kid"))
        {
            LeaveZone(other.GetComponent<KidNavTest>());
        }
    }

    private void UpdateText()
    {
        textMesh.text = kidsInZone.Count.ToString() + "/" + baseTask.GetRequiredAmountOfKids().ToString();
    }
}
