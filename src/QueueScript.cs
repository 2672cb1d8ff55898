/*
 * Keeps the ordered list of kids behind the player. AddToLine appends at the back, RemoveFromLine
 * closes the gap, and each change reassigns every kid's nav target through UpdateLine.
 * GetFirstKidInLine gives null rather than throwing when the line is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueueScript : MonoBehaviour
{
    [SerializeField] private Transform player;

    public List<KidNavTest> kidsInLine = new List<KidNavTest>();

    public void AddToLine(KidNavTest kid)
    {
        kidsInLine.Add(kid);
        UpdateLine();
    }

    public void RemoveFromLine(KidNavTest kid)
    {
        kidsInLine.Remove(kid);
        UpdateLine();
    }

    public KidNavTest GetFirstKidInLine()
    {
        return kidsInLine.Count > 0 ? kidsInLine[0] : null;
    }

    // each kid follows the kid ahead of it, the first follows the player
    private void UpdateLine()
    {
        for (int i = 0; i < kidsInLine.Count; i++)
        {
            kidsInLine[i].SetNavTarget(i == 0 ? player : kidsInLine[i - 1].transform);
        }
    }
}
