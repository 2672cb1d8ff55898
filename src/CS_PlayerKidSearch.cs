/*
 * When the B Button is pressed, sweeps a capsule forward from the player and lines up the lost kid
 * it hits.
 */
using UnityEngine;

public class CS_PlayerKidSearch : MonoBehaviour
{
    [SerializeField] private LayerMask lostChildMask;

    Vector3 yVector = new Vector3(0f, 0.5f, 0f);

    // Update is called once per frame
    void Update()
    {
       if(Input.GetButtonDown("B Button"))
        {
            // Sphere centres sit 0.5 above and below the player, radius 0.5, sweeping 3 units, and
            // only lostChildMask layers are tested.
            if(Physics.CapsuleCast(transform.position - yVector, transform.position + yVector, 0.5f, transform.forward, out RaycastHit hit, 3f, lostChildMask))
            {
                hit.collider.GetComponent<KidNavTest>().PlaceInLine();
            }
        } 
    }
}
