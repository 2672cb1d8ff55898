/*
 * Releases the kid held in a trash can when a thrown kid strikes it. The first such hit knocks the
 * can over, spawns particles, launches heldKid from spawnPoint with a random spin and plays the
 * success sound. Every thrown-kid hit plays the impact sound. Start caches the components that the
 * collision handler uses.
 */
using UnityEngine;

public class CS_TrashCan : MonoBehaviour
{
    public Transform spawnPoint;
    public ParticleSystem particle;
    public KidNavTest heldKid;
    Animator anim;

    Rigidbody body;

    public AudioClip gotHit;
    public AudioClip completeSound;
    AudioSource physicalAS;
    public AudioSource successAS;

    /// <summary>
    /// Set on the first thrown-kid hit so the release runs only once, and later hits only play
    /// gotHit.
    /// </summary>
    bool done;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        body = GetComponent<Rigidbody>();
        physicalAS = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter(Collision coll)
    {
        if (coll.collider.GetComponent<KidNavTest>() != null)
        {
            KidNavTest kid = coll.collider.GetComponent<KidNavTest>();

            if (kid.isThrown)
            {
                if (!done)
                {
                    heldKid.SetNavAgentActivity(false);
                    // The can is only made non-kinematic here, so the impulse below can move it.
                    body.isKinematic = false;

                    anim.SetTrigger("GotHit");
                    body.AddForce(coll.contacts[0].normal * 5f, ForceMode.Impulse);

                    done = true;

                    Instantiate(particle, spawnPoint.position, particle.transform.rotation);

                    heldKid.transform.position = spawnPoint.position;
                    heldKid.transform.rotation = spawnPoint.rotation;
                    heldKid.GetFreed(1f);
                    heldKid.GetComponent<Rigidbody>().AddForce(Vector3.up * 100, ForceMode.Impulse);
                    // Each torque axis gets a random integer from -100 to 99, because the int
                    // overload of Random.Range excludes the maximum.
                    heldKid.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-100,100), Random.Range(-100, 100), Random.Range(-100, 100)));

                    // Stops any clip still playing on the can before the success sound.
                    physicalAS.Stop();
                    successAS.PlayOneShot(completeSound, 0.3f);
                }

                physicalAS.PlayOneShot(gotHit, 1.4f);
            }
        }
    }
}
