/*
 * Pulls nearby rigidbodies toward this object while a configured key is held. Each physics step it
 * collects colliders inside a box that is rotated and scaled with the object, then pushes every
 * attached rigidbody toward this object's pivot. The selected-object gizmo draws that box in local
 * space.
 */
using UnityEngine;

public class Attractor : MonoBehaviour
{
    [SerializeField]
    private KeyCode button;

    [SerializeField]
    private Vector3 position = new Vector3(0f, 0f, 0f);
    [SerializeField]
    private Vector3 halfExtents = new Vector3(0.5f, 0.5f, 1f);

    [SerializeField]
    private float attractForce = 1000f;

    [SerializeField]
    private LayerMask layerMask;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // FixedUpdate is called once per physics step, so the pull does not depend on the frame rate
    void FixedUpdate()
    {
        if (Input.GetKey(button))
        {
            Debug.Log("Attractor on");
            Collider[] colliders = Physics.OverlapBox(transform.position + position, Vector3.Scale(halfExtents, transform.lossyScale), transform.rotation, layerMask);
            Debug.Log("Attractor found " + colliders.Length + " colliders");
            foreach (var col in colliders)
            {
                Rigidbody rb = col.attachedRigidbody;
                if (rb)
                {
                    Debug.Log("Attractor found a rigidbody");
                    // The force grows linearly with distance and points at the pivot, not at the
                    // box centre. With the default 1000, a body 2 units away gets 2000 per step,
                    // and one at 0.1 gets 100.
                    rb.AddForce((transform.position - rb.position) * attractForce);
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawWireCube(position, halfExtents * 2f);
    }
}
