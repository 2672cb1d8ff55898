/*
 * Lets a thrown kid knock a hinged tree over in three hits. Each trigger hit by a kid whose
 * isThrown is set raises the hinge's max angle (4, then 10, then 80), spawns a hit particle, plays
 * that hit's sound and knocks the kid back. On the third hit the tree's own colliders turn off,
 * the kidWalkable objects' colliders turn on and the repeller is deactivated. After that, Update
 * counts time: it spawns the landing particle at one second and makes the tree body kinematic at
 * two.
 */
using UnityEngine;

public class CS_KnockOverTree : MonoBehaviour
{
    private HingeJoint hinge;
    private JointLimits limit;
    [SerializeField] private GameObject[] kidWalkable;
    [SerializeField] private GameObject kidRepeler;

    [SerializeField] private Rigidbody treeBody;
    [SerializeField] private Collider[] treeColliders;
    [SerializeField] private ParticleSystem hitParticle;
    [SerializeField] private ParticleSystem landParticle;
    [SerializeField] private Transform particleTransform;

    /// <summary>
    /// Seconds after the final hit before treeBody is frozen. lockTimer stops counting once it
    /// reaches this value, so Update does nothing after that.
    /// </summary>
    float timeBeforeLock = 2f;
    float lockTimer;

    private bool fullyFelled = false;
    private bool playedLanding = false;
    private int amountOfTimesHit = 0;

   private AudioSource audioSource;
   public AudioClip[] sounds;

    // Start is called before the first frame update
    void Start()
    {
        hinge = GetComponent<HingeJoint>();
        foreach(GameObject kid in kidWalkable)
        {
            kid.GetComponent<MeshRenderer>().enabled = false;
        }

        audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if(fullyFelled && lockTimer < timeBeforeLock)
        {
            lockTimer += Time.deltaTime;
            if(lockTimer >= timeBeforeLock)
            {
                treeBody.isKinematic = true;
            }

            if(lockTimer >= 1f && !playedLanding)
            {
                Instantiate(landParticle, particleTransform.position, particleTransform.rotation);
                playedLanding = true;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // After fullyFelled is set, later hits are ignored, so Fall is never called with a count
        // above 2.
        if (other.GetComponent<KidNavTest>() != null && !fullyFelled)
        {
            KidNavTest kid = other.GetComponent<KidNavTest>();
            if (kid.isThrown)
            {
                Fall(amountOfTimesHit);
                KnockBackKid(kid);
                kid.PlayHitTreeSound();
            }
        }
    }

    private void Fall(int i)
    {
        switch (i)
        {
            case 0:
                SetHingeMaxLimit(4);
                break;
            case 1:
                SetHingeMaxLimit(10);
				break;
            case 2:
                SetHingeMaxLimit(80);
                fullyFelled = true;
                foreach (Collider col in treeColliders)
                {
                    col.enabled = false;
                }
                foreach (GameObject kid in kidWalkable)
                {
                    kid.GetComponent<Collider>().enabled = true;
                }
                kidRepeler.SetActive(false);
				break;
            default:
                break;
        }
		// This runs on every hit, so sounds needs at least three clips. i is 0, 1 or 2 here
		// because OnTriggerEnter stops calling Fall after the third hit.
		audioSource.PlayOneShot(sounds[i]);
        amountOfTimesHit++;
    }

    private void SetHingeMaxLimit(float f)
    {
        // limit is a struct held in a field, and only its max changes here. It has to be assigned
        // back to hinge.limits for the joint to use the new angle.
        limit.max = f;
        hinge.limits = limit;
        Instantiate(hitParticle, particleTransform.position, hitParticle.transform.rotation);
    }

    private void KnockBackKid(KidNavTest kid)
    {
        // Passes the kid's own velocity direction with a magnitude of -200.
        kid.ApplyForce(kid.GetKidVelocity().normalized, -200.0f);
    }
}
