/*
 * Pins the assigned kid in a tree at startup: it is snapped to and parented under childPosition,
 * then flagged as stuckInTree.
 */
using UnityEngine;

public class CS_NewKidTree : MonoBehaviour
{
    public KidNavTest kidStuckInTree;
    [SerializeField] private Transform childPosition;

    // Start is called before the first frame update
    void Start()
    {
        // Turned off first so the agent no longer moves the kid away from the anchor.
        kidStuckInTree.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        kidStuckInTree.transform.position = childPosition.position;
        kidStuckInTree.transform.rotation = childPosition.rotation;
        kidStuckInTree.transform.parent = childPosition;
        kidStuckInTree.setChildLayer(11);
        kidStuckInTree.stuckInTree = true;
    }
}
