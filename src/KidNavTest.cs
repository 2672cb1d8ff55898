/*
 * Drives one kid through its states: lost, following in the player's line, thrown, landed, in a
 * task, or counting down to rejoin the line. Start finds the QueueScript by its object's name.
 * PlaceInLine adds the kid there and sets layer 10, and RemoveFromLine takes it out and can set
 * layer 9 again. The queue picks each kid's nav target, and Update passes that target's position
 * to the agent every frame while the agent is on. LaunchKid hands the kid to its Rigidbody until
 * an upward contact clears isThrown, and GetFreed starts a countdown that Update ends with
 * PlaceInLine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class KidNavTest : MonoBehaviour, I_Queueable
{
    private QueueScript queueManager;
    private NavMeshAgent agent;
    private Rigidbody body;
    private Animator anim;
    private AudioSource audioSource;
    private Transform navTarget;

    [SerializeField] private AudioClip hitTreeSound;

    public bool isThrown;
    public bool justLanded;
    public bool isInLine;
    public bool canBeRallied = true;
    public bool stuckInTree;
    public float returnToLineTimer;
    public CS_BaseTask participatingTask;

    // Start is called before the first frame update
    void Start()
    {
        queueManager = GameObject.Find("QueueManager").GetComponent<QueueScript>();
        agent = GetComponent<NavMeshAgent>();
        body = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (navTarget != null && agent.enabled)
        {
            agent.SetDestination(navTarget.position);
        }

        // The countdown pauses while isThrown is set, and it also stands still at time scale 0. It
        // runs down 0.1 a frame, so a timer of 0.5 ends after about five frames.
        if (returnToLineTimer > 0f && !isThrown)
        {
            returnToLineTimer -= Time.deltaTime;
            if (returnToLineTimer <= 0f)
            {
                returnToLineTimer = 0f;
                PlaceInLine();
            }
        }
    }

    public void PlaceInLine()
    {
        // This guard keeps the kid from entering kidsInLine a second time and being counted twice.
        if (isInLine)
        {
            return;
        }

        queueManager.AddToLine(this);
        isInLine = true;
        SetNavAgentActivity(true);
        body.isKinematic = true;
        setChildLayer(10);
    }

    // backToLostLayer: true when a task zone takes the kid, false when it is held or thrown
    public void RemoveFromLine(bool backToLostLayer = true)
    {
        // A kid that is not in the line is not looked up in the queue, so the call then only
        // clears the flag and may reset the layer.
        if (isInLine)
        {
            queueManager.RemoveFromLine(this);
        }
        isInLine = false;

        if (backToLostLayer)
        {
            setChildLayer(9);
        }
    }

    public void SetNavTarget(Transform target) { navTarget = target; }

    public void SetNavAgentActivity(bool active) { agent.enabled = active; }

    public void SetNavPrio(int priority) { agent.avoidancePriority = priority; }

    public void GetIntoPosition(Transform spot)
    {
        transform.SetParent(spot);
        transform.position = spot.position;
        transform.rotation = spot.rotation;
        // Clearing the timer keeps Update from putting the kid back in line while it sits at the
        // spot.
        returnToLineTimer = 0f;
    }

    public void Unparent() { transform.parent = null; }

    public void setChildLayer(int layer) { gameObject.layer = layer; }

    public void SetHeldAnim(bool held) { anim.SetBool("IsHeld", held); }

    public void StopFlailing() { anim.SetBool("IsFlailing", false); }

    public void LaunchKid(Vector3 velocity)
    {
        body.isKinematic = false;
        body.velocity = velocity;
        isThrown = true;
        anim.SetBool("IsFlailing", true);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only a contact whose normal points mostly up (y above 0.5, within 60 degrees of
        // vertical) ends the flight. Hitting a wall leaves the kid thrown.
        if (isThrown && collision.contacts[0].normal.y > 0.5f)
        {
            isThrown = false;
            justLanded = true;
            StopFlailing();
        }
    }

    public void GetFreed(float returnTimerStart)
    {
        Unparent();
        body.isKinematic = false;
        SetNavAgentActivity(false);
        returnToLineTimer = returnTimerStart;
    }

    public void ApplyForce(Vector3 direction, float force) { body.AddForce(direction * force); }

    public Vector3 GetKidVelocity() { return body.velocity; }

    public void PlayHitTreeSound() { audioSource.PlayOneShot(hitTreeSound); }

    public int AskForLineSize() { return queueManager.kidsInLine.Count; }

    public void GetReinforcements(int amount, CS_TaskZone zone)
    {
        // FindAll keeps the line's order, so kids nearer the front are sent first. An amount
        // larger than the number of rallyable kids sends all of them.
        List<KidNavTest> rallied = queueManager.kidsInLine.FindAll(kid => kid.canBeRallied);

        for (int i = 0; i < amount && i < rallied.Count; i++)
        {
            rallied[i].SetNavTarget(zone.transform);
            zone.AddKidToZone(rallied[i]);
        }
    }
}
