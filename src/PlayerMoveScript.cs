using UnityEngine;

public class PlayerMoveScript : MonoBehaviour
{
    [SerializeField] private float speed = 5f;

    private bool canMove = true;
    private Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (!canMove)
        {
            return;
        }

        // the stick moves the player relative to the camera, on the ground
        Vector3 forward = cam.transform.forward;
        Vector3 right = cam.transform.right;
        Vector3 moveDirection = new Vector3(forward.x, 0f, forward.z).normalized * Input.GetAxis("Vertical") + new Vector3(right.x, 0f, right.z).normalized * Input.GetAxis("Horizontal");
        Vector3 step = moveDirection * speed * Time.deltaTime;

        if (step.magnitude > 0f)
        {
            transform.Translate(step, Space.World);
            transform.rotation = Quaternion.LookRotation(moveDirection);
        }
    }

    public void SetCanMove(bool value) { canMove = value; }
}
