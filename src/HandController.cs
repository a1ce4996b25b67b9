/*
 * Lets the mouse steer each arm. Holding the left or right button turns mouse movement into target
 * Euler angles for that arm. The targets are clamped per axis, the current angles are smoothed
 * toward them, and each target transform is placed radius ahead of its origin. OnAnimatorIK then
 * pulls the avatar's hands 70% of the way toward those targets.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HandController : MonoBehaviour
{
    [SerializeField]
    private float radius = 1f;

    [SerializeField]
    private Transform leftHandOrigin;
    [SerializeField]
    private Transform leftHandTarget;

    [SerializeField]
    private Transform rightHandOrigin;
    [SerializeField]
    private Transform rightHandTarget;

    /// <summary>
    /// Yaw spans -100 to 1 for the left arm and -1 to 100 for the right, so each arm swings mostly
    /// to its own side. The z range of 0 to 1 keeps roll near zero.
    /// </summary>
    [SerializeField]
    private Vector3 leftHandAnglesMin = new Vector3(-80f, -100f, 0f);
    [SerializeField]
    private Vector3 leftHandAnglesMax = new Vector3(80f, 1f, 1f);

    [SerializeField]
    private Vector3 rightHandAnglesMin = new Vector3(-80f, -1f, 0f);
    [SerializeField]
    private Vector3 rightHandAnglesMax = new Vector3(80f, 100f, 1f);

    [SerializeField]
    private float speed = 1f;

    [SerializeField]
    private float lerpFactor = 10f;

    private Vector3 leftHandAngles;
    private Vector3 rightHandAngles;

    private Vector3 leftHandAnglesTarget;
    private Vector3 rightHandAnglesTarget;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Clamps each component on its own. For example, (90, -120, 0) within the left limits becomes
    /// (80, -100, 0).
    /// </summary>
    private static Vector3 ClampVector3Axes(Vector3 value, Vector3 min, Vector3 max)
    {
        return new Vector3(Mathf.Clamp(value.x, min.x, max.x), Mathf.Clamp(value.y, min.y, max.y), Mathf.Clamp(value.z, min.z, max.z));
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            leftHandAnglesTarget.y += Input.GetAxis("Mouse X") * speed;
            // Mouse Y is subtracted because a negative x rotation tilts the forward axis upward,
            // so moving the mouse up raises the arm.
            leftHandAnglesTarget.x -= Input.GetAxis("Mouse Y") * speed;
        }
        if (Input.GetMouseButton(1))
        {
            rightHandAnglesTarget.y += Input.GetAxis("Mouse X") * speed;
            rightHandAnglesTarget.x -= Input.GetAxis("Mouse Y") * speed;
        }
        // Clamping the stored targets keeps them from drifting past the limits, so reversing the
        // mouse takes effect at once.
        leftHandAnglesTarget = ClampVector3Axes(leftHandAnglesTarget, leftHandAnglesMin, leftHandAnglesMax);
        rightHandAnglesTarget = ClampVector3Axes(rightHandAnglesTarget, rightHandAnglesMin, rightHandAnglesMax);

        // With t = deltaTime × lerpFactor, at 60 fps t is about 0.17, so each frame closes a sixth
        // of the gap. Lerp caps t at 1 when frames take 0.1 s or longer.
        leftHandAngles = Vector3.Lerp(leftHandAngles, leftHandAnglesTarget, Time.deltaTime * lerpFactor);
        rightHandAngles = Vector3.Lerp(rightHandAngles, rightHandAnglesTarget, Time.deltaTime * lerpFactor);

        leftHandOrigin.localRotation = Quaternion.Euler(leftHandAngles);
        // The target sits on a sphere of the given radius around the origin, in the direction the
        // origin faces.
        leftHandTarget.position = leftHandOrigin.position + leftHandOrigin.forward * radius;
        leftHandTarget.rotation = leftHandOrigin.rotation;

        rightHandOrigin.localRotation = Quaternion.Euler(rightHandAngles);
        rightHandTarget.rotation = rightHandOrigin.rotation;
        rightHandTarget.position = rightHandOrigin.position + rightHandOrigin.forward * radius;
    }

    /// <summary>
    /// Unity calls this during the Animator's IK pass, after Update has moved the targets.
    /// </summary>
    void OnAnimatorIK()
    {
        if (animator)
        {
            //if the IK is active, set the position and rotation directly to the goal. 
            if (leftHandTarget != null)
            {
                // A weight of 0.7 blends the hand 70% toward the IK goal and keeps 30% of the
                // animated pose.
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.7f);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0.7f);

                // Set the left hand target position and rotation, if one has been assigned
                animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandTarget.position);
                animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandTarget.rotation);
            }

            if (rightHandTarget != null)
            {
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.7f);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0.7f);

                // Set the right hand target position and rotation, if one has been assigned
                animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandTarget.position);
                animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandTarget.rotation);
            }
        }
        else
        {
            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);

            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
        }
    }
}
