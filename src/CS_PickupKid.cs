/*
 * Picks up or drops a kid when the pickup button is pressed, unless CS_Throwing is in throw mode.
 * A pickup first looks for the nearest collider on the lostChildren layers within 2.5 units of a
 * point 1.58 below the player. Only if that finds no kid does it search kidsInLine within 1 unit.
 * Pickup takes the kid out of the line when needed, stops its agent, moves it to KidHoldPosition
 * and makes its rigidbody kinematic. ReleaseKid hands the kid back through GetFreed and clears the
 * held state.
 */
using UnityEngine;
using UnityEngine.AI;

public class CS_PickupKid : MonoBehaviour
{
    private QueueScript queueManager;

    string pickupButton = "A Button";

    private CS_Throwing throwScript;

    private Transform holdPos;

    public bool holdingKid = false;
    [SerializeField] private LayerMask lostChildren;
    [SerializeField] private LayerMask kidsInLine;

    public KidNavTest kidBeingHeld;
    // Start is called before the first frame update
    void Start()
    {
        holdPos = transform.Find("KidHoldPosition");
        queueManager = GameObject.Find("QueueManager").GetComponent<QueueScript>();
        throwScript = GetComponent<CS_Throwing>();
    }

    // Update is called once per frame
    void Update()
    {
        // The throwKidMode check keeps the pickup button from acting while a throw is being aimed.
        if (Input.GetButtonDown(pickupButton) && !throwScript.kidThrowMode)
        {
            if (holdingKid)
            {
                ReleaseKid(1f);
            }
            else
            {
                InitiatePickup();
            }
        }
    }

    private void InitiatePickup()
    {
        // Only candidates closer than 100 units can win. Distances are measured from the player's
        // own position, not from the lowered sphere centre.
        float smallestDist = 100f;

        KidNavTest closestKid = null;

        // The sphere centre sits 1.58 below the player's pivot, the same offset CS_Throwing uses
        // for its ground point.
        Collider[] colliders = Physics.OverlapSphere(transform.position - new Vector3(0f, 1.58f, 0f), 2.5f, lostChildren);

        foreach(Collider coll in colliders)
        {
            KidNavTest tempKid = coll.GetComponent<KidNavTest>();

            float tempDistance = Vector3.Distance(transform.position,coll.transform.position);

            if (tempDistance < smallestDist)
            {
                smallestDist = tempDistance;
                closestKid = tempKid;
            }
        }

        if(closestKid != null)
        {
            Pickup(closestKid);
        }
        else
        {
            // The line search uses a smaller radius (1 unit) and runs only when no lost child was
            // chosen.
            Collider[] collidersInLine = Physics.OverlapSphere(transform.position - new Vector3(0f, 1.58f, 0f), 1f, kidsInLine);

            if (collidersInLine.Length > 0)
            {
                foreach (Collider coll in collidersInLine)
                {
                    KidNavTest tempKid = coll.GetComponent<KidNavTest>();

                    float tempDistance = Vector3.Distance(transform.position, coll.transform.position);

                    if (tempDistance < smallestDist)
                    {
                        smallestDist = tempDistance;
                        closestKid = tempKid;
                    }
                }

                if (closestKid != null)
                {
                    Pickup(closestKid);
                }

            }
        }
        
        
    }

    private void Pickup(KidNavTest kid)
    {
        kidBeingHeld = kid;

        // A kid taken from the queue is removed without the flag RemoveFromLine takes and loses
        // its nav target before its agent is switched off.
        if (kid.isInLine)
        {
            kid.RemoveFromLine(false);
            kid.SetNavTarget(null);
        }
        kid.SetNavAgentActivity(false);
        kid.GetIntoPosition(holdPos);
        kid.GetComponent<Rigidbody>().isKinematic = true;

        kid.isThrown = false;
        kid.justLanded = false;

        holdingKid = true;
    }

    /// <summary>
    /// This assumes a kid is held, because kidBeingHeld is dereferenced right away. The Update path
    /// checks holdingKid first and passes 1 as the GetFreed timer start.
    /// </summary>
    public void ReleaseKid(float returnTimerStart)
    {
        kidBeingHeld.GetFreed(returnTimerStart);

        kidBeingHeld = null;
        holdingKid = false;
    }
}
