/*
 * Pins the KidNavTest assigned to kidStuckInTree to this object's "ChildPosition" child when the
 * scene starts, with its NavMeshAgent off and its layer set to 11. ReleaseKid undoes this: it sets
 * layer 9, unparents the kid and turns its agent back on.
 */
using UnityEngine;

public class CS_ChildTree : MonoBehaviour
{

    Animator animator;
    private Transform childPosition;

    public KidNavTest kidStuckInTree;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        childPosition = transform.Find("ChildPosition");

        kidStuckInTree.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        kidStuckInTree.transform.position = childPosition.position;
        kidStuckInTree.transform.parent = childPosition;
        kidStuckInTree.setChildLayer(11);
    }

    public void ReleaseKid()
    {
        kidStuckInTree.setChildLayer(9);
        kidStuckInTree.Unparent();
        kidStuckInTree.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
    }
}
