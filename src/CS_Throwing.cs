/*
 * Runs the throw sequence for the first kid in the queue. Pressing the throw button, when the
 * cooldown has passed and the game is not paused, takes that kid out of the line and holds it at
 * throwOrigin. It also freezes player movement and shows a ground target that the stick moves
 * relative to the camera, while a parabola preview is drawn each frame. Releasing the button
 * starts the exit animation and the cooldown. The launch itself happens in ThrowKidAnimEvent,
 * which frees the kid, gives it the velocity from LaunchCalculation, restores movement and hides
 * the target and arc.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class CS_Throwing : MonoBehaviour
{
    private QueueScript queueManager;

    string throwButton = "X Button";

    [SerializeField] CS_PauseMenu pauseScript;

    public Transform throwTarget;
    public float throwCooldown = 1.0f;
    /// <summary>
    /// This counts up only while canThrow is false, and ThrowKid resets it to zero.
    /// </summary>
    private float throwTimer;
    public Transform throwOrigin;
    public float throwForce = 5.0f;
    [SerializeField] private int throwArcResolution = 30;

    public float targetSpeed = 8f;
    public float maxAllowedDistance = 8f;
    [HideInInspector] public bool atMaxTargetDistance = false;

    private Transform targetSpawnPoint;

    private LineRenderer throwRenderer;

    private CS_PickupKid pickupScript;
    private KidNavTest kidToThrow;
    [HideInInspector] public bool kidThrowMode;

    private Animator anim;

    private Camera cam;

    private AudioSource throwAS;
   public AudioClip[] throwSounds;

    private void Start()
    {
        queueManager = GameObject.Find("QueueManager").GetComponent<QueueScript>();
        pickupScript = GetComponent<CS_PickupKid>();
        throwTarget.gameObject.SetActive(false);

        // The target is unparented so it moves in world space on its own instead of following the
        // player.
        throwTarget.SetParent(null);
        targetSpawnPoint = transform.Find("TargetSpawnPoint");

        cam = Camera.main;
        throwRenderer = GetComponent<LineRenderer>();
        // Makes the renderer's point count equal the sample count, so DrawTrajectory's indexes 0
        // to throwArcResolution-1 are all valid.
        throwRenderer.positionCount = throwArcResolution;
        throwRenderer.enabled = false;

        anim = GetComponent<Animator>();

        throwAS = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (!canThrow)
        {
            throwTimer += Time.deltaTime;

            if (throwTimer >= throwCooldown)
            {
                canThrow = true;
            }
        }

        if (Input.GetButtonDown(throwButton) && canThrow && !pauseScript.CheckIfPaused())
        {
            EnterThrowKidMode();
        }

        // Releasing the button calls ThrowKid even when throw mode never began. ThrowKid then does
        // nothing because kidToThrow is null.
        if (Input.GetButtonUp(throwButton) && !pauseScript.CheckIfPaused())
        {
            ThrowKid();
        }

        if (kidThrowMode)
        {
            MoveTarget();
            DrawTrajectory();
        }

    }

    private void MoveTarget()
    {
        float inputHorizontal = Input.GetAxis("Horizontal");
        float inputVertical = Input.GetAxis("Vertical");

        Vector3 camForward = cam.transform.forward;
        Vector3 camRight = cam.transform.right;

        // The camera axes are flattened onto the ground plane so the camera's pitch neither tilts
        // nor slows the target's movement.
        camForward.y = 0;
        camRight.y = 0;

        camForward.Normalize();
        camRight.Normalize();

        Vector3 desiredMoveDirection = camForward * inputVertical + camRight * inputHorizontal;
        throwTarget.Translate(desiredMoveDirection * targetSpeed * Time.deltaTime, Space.World);

        // The distance is measured from the player's position lowered by 1.58. Past
        // maxAllowedDistance, the target is moved onto the horizontal line from that point toward
        // it, at exactly maxAllowedDistance. For example, with a max of 8, a target 10 units out
        // is pulled back to 8.
        if (Vector3.Distance(transform.position + new Vector3(0f, -1.58f, 0f), throwTarget.position) > maxAllowedDistance)
        {
            Vector3 tempVec = transform.position - throwTarget.position;
            tempVec.y = 0f;
            tempVec.Normalize();

            throwTarget.position = transform.position + new Vector3(0f, -1.58f, 0f) + tempVec * -maxAllowedDistance;

            if (!atMaxTargetDistance) atMaxTargetDistance = true;
        }
        else if (atMaxTargetDistance) atMaxTargetDistance = false;
    }

    private bool canThrow = true;

    private void EnterThrowKidMode()
    {
        // The kidThrowMode check stops a second press from taking another kid while one is already
        // being aimed.
        if (queueManager.GetFirstKidInLine() != null && !kidThrowMode)
        {
            throwTarget.position = targetSpawnPoint.position;
            kidThrowMode = true;
            throwTarget.gameObject.SetActive(true);
            GetComponent<PlayerMoveScript>().SetCanMove(false);

            kidToThrow = queueManager.GetFirstKidInLine();
            kidToThrow.RemoveFromLine(false);
            kidToThrow.SetNavTarget(null);
            kidToThrow.SetNavAgentActivity(false);

            kidToThrow.GetIntoPosition(throwOrigin);
            kidToThrow.SetHeldAnim(true);
            CS_GameManager.Instance.AddTransformToCameraTargetGroup(throwTarget);
            throwRenderer.enabled = true;

            anim.SetTrigger("EnterThrowMode");
            anim.SetBool("IsThrowing", true);

            // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1
            // can be picked.
            throwAS.PlayOneShot(throwSounds[UnityEngine.Random.Range(0, throwSounds.Length)], 0.3f);
        }
    }

    public void EnterThrowModeAnimEvent()
    {
        
    }

    private void ThrowKid()
    {
        if (kidToThrow != null)
        {
            // kidThrowMode stays true here, so the target and arc keep updating until
            // ThrowKidAnimEvent clears it.
            CS_GameManager.Instance.RemoveTransformFromCameraTargetGroup(throwTarget);
            canThrow = false;
            throwTimer = 0f;
            anim.SetTrigger("ExitThrowMode");
            anim.SetBool("IsThrowing", false);

            kidToThrow.SetHeldAnim(false);
        }
    }

    public void ThrowKidAnimEvent()
    {
        // Throw mode is cleared, and the target and arc are hidden, even when no kid was held.
        kidThrowMode = false;
        if(kidToThrow != null)
        {
            kidToThrow.GetFreed(0.75f);
            kidToThrow.LaunchKid(LaunchCalculation().initVelocity);
            GetComponent<PlayerMoveScript>().SetCanMove(true);

            kidToThrow = null;
        }

       

        throwTarget.gameObject.SetActive(false);
        throwRenderer.enabled = false;
    }

    LaunchData LaunchCalculation()
    {
        // The apex height above the origin is maxAllowedDistance divided by half the distance to
        // the target, clamped to 0.1–6, so nearer targets get higher arcs. With a max of 8, a
        // target 8 away gives 8/4 = 2, and a target 2 away gives 8/1 = 8, which is clamped to 6.
        float arcHeight = Mathf.Clamp(maxAllowedDistance / (Vector3.Distance(throwTarget.position, transform.position + new Vector3(0f, -1.58f, 0f)) / 2f), 0.1f, 6f);
        float dYTotal = throwTarget.position.y - throwOrigin.position.y;
        Vector3 dXZTotal = new Vector3(throwTarget.position.x - throwOrigin.position.x, 0, throwTarget.position.z - throwOrigin.position.z);
        // Flight time is the rise time to the apex, sqrt(2h/|g|), plus the fall time from the apex
        // to the target height, sqrt(2(h−dy)/|g|). For example, h = 2, dy = 0 and g = -9.81 gives
        // about 0.64 + 0.64 = 1.28 seconds.
        float timeTotalFlightTime = Mathf.Sqrt(-2 * arcHeight / Physics.gravity.y) + Mathf.Sqrt(2 * (dYTotal - arcHeight) / Physics.gravity.y);

        // The vertical speed sqrt(2|g|h) stops rising exactly at arcHeight; h = 2 gives about
        // 6.26. The horizontal speed covers the ground distance in the total flight time.
        Vector3 initalVelocityY = Vector3.up * Mathf.Sqrt(-2 * Physics.gravity.y * arcHeight);
        Vector3 initalVelocityXZ = dXZTotal / timeTotalFlightTime;

        return new LaunchData(initalVelocityXZ + initalVelocityY, timeTotalFlightTime);
    }

    void DrawTrajectory()
    {
        LaunchData data = LaunchCalculation();

        for (int i = 0; i < throwArcResolution; i++)
        {
            // Sample times run from 0 up to (n−1)/n of the flight time. The last point is then
            // overwritten with the target position so the drawn line ends exactly on it.
            float simulationTime = (float)i / throwArcResolution * data.timeToTarget;
            Vector3 displacement = data.initVelocity * simulationTime + Physics.gravity * simulationTime * simulationTime / 2f;
            Vector3 drawPoint = throwOrigin.position + displacement;

            throwRenderer.SetPosition(i, drawPoint);

            if (i == throwArcResolution-1)
            {
                throwRenderer.SetPosition(i, throwTarget.position);
            }
        }
    }

    public Transform GetTarget()
    {
        return throwTarget;
    }

    public QueueScript GetQueue()
    {
        return queueManager;
    }

    /// <summary>
    /// Holds the initial velocity and flight time from LaunchCalculation. DrawTrajectory uses both,
    /// while ThrowKidAnimEvent uses only the velocity.
    /// </summary>
    struct LaunchData
    {
        public readonly Vector3 initVelocity;
        public readonly float timeToTarget;

        public LaunchData(Vector3 initVelocity, float timeToTarget)
        {
            this.initVelocity = initVelocity;
            this.timeToTarget = timeToTarget;
        }
    }
}
