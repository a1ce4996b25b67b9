/*
 * Drives a rigidbody character. FixedUpdate applies WASD forces, mouse yaw and jumps. Update feeds
 * the animator with walk speed and walk angle measured on the ground plane, and latches the E key
 * press for the next physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class CharacterMover : MonoBehaviour
{
    [SerializeField]
    private float moveForce = 700f;
    [SerializeField]
    private float turnTorque = 10f;
    [SerializeField]
    private float jumpForce = 500f;

    [SerializeField]
    private Animator animator;

    private Rigidbody rigidbody;
    // A key press shows in one frame only, which may fall between physics steps, so it is kept
    // for the next step.
    private bool jumpPressed;

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        // Vertical motion is removed, so falling does not count as walking. SignedAngle returns
        // -180 to 180, for example about 90 when sliding to the right.
        Vector3 projectedVelocity = Vector3.ProjectOnPlane(rigidbody.velocity, transform.up);
        float angle = Vector3.SignedAngle(transform.forward, projectedVelocity, transform.up);
        animator.SetFloat("walkAngle", angle);
        animator.SetFloat("walkSpeed", projectedVelocity.magnitude);
        if (Input.GetKeyDown(KeyCode.E))
            jumpPressed = true;
    }

    void FixedUpdate()
    {
        // W
        if (Input.GetKey(KeyCode.W))
            rigidbody.AddForce(transform.forward * moveForce);
        // A
        if (Input.GetKey(KeyCode.A))
            rigidbody.AddForce(-transform.right * moveForce);
        // S
        if (Input.GetKey(KeyCode.S))
            rigidbody.AddForce(-transform.forward * moveForce);
        // D
        if (Input.GetKey(KeyCode.D))
            rigidbody.AddForce(transform.right * moveForce);

        // Mouse turning is blocked while either mouse button is held, because HandController uses
        // those buttons to steer the arms.
        if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1))
        {
            // The axis is clamped to ±1, so each step turns at most turnTorque degrees.
            transform.Rotate(0f, turnTorque * Mathf.Clamp(Input.GetAxis("Mouse X"), -1f, 1f), 0f);
        }

        // jump
        if (jumpPressed)
        {
            // The latch is cleared before the ground test, so a press made in mid-air is dropped
            // rather than kept until landing.
            jumpPressed = false;
            // The ray starts 0.5 above the pivot and is 1 long, so ground counts only within 0.5
            // below the pivot.
            if (Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, 1f))
                rigidbody.AddForce(transform.up * jumpForce, ForceMode.Impulse);
        }
    }
}
