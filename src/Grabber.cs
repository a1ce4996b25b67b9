/*
 * While the key is held, rigidbodies on the grabbed layers that touch this body are parented to
 * it, made kinematic, moved to its layer and recorded. FixedUpdate derives this body's velocity
 * from its position change and passes the local velocity on to each held body. When the key is
 * released, it frees them all.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Grabber : MonoBehaviour
{
    [SerializeField]
    private KeyCode key = KeyCode.Space;

    [SerializeField]
    private LayerMask layersGrabbed;
    public HashSet<Rigidbody> attachedRbs = new HashSet<Rigidbody>();

    Rigidbody rigidBody;

    /// <summary>
    /// Public copy of the derived velocity. Neighbor reads it to decide whether a touch counts as a
    /// hit.
    /// </summary>
    public Vector3 velocity;

    // Start is called before the first frame update
    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
        lastPosition = rigidBody.position;
    }

    private void OnCollisionStay(Collision collision)
    {
        // OR-ing the object's layer bit leaves the mask unchanged only when that bit is already
        // set. For example, layer 8 passes only if the mask includes layer 8.
        if (Input.GetKey(key) && collision.rigidbody && (layersGrabbed == (layersGrabbed | (1 << collision.gameObject.layer))) && !attachedRbs.Contains(collision.rigidbody))
        {
            collision.rigidbody.transform.SetParent(this.transform, true);
            collision.rigidbody.isKinematic = true;
            collision.gameObject.layer = rigidBody.gameObject.layer;
            if (collision.gameObject.GetComponent<Item>())
            {
                // Only CollectibleItem subclasses get OnCollect. Other Item types are held without
                // it.
                var collectible = collision.gameObject.GetComponent<Item>() as CollectibleItem;
                if (collectible)
                {
                    collectible.OnCollect();
                }
            }
            attachedRbs.Add(collision.rigidbody);
        }
    }

    /// <summary>
    /// Position at the previous physics step, used by the velocity estimate.
    /// </summary>
    Vector3 lastPosition = Vector3.zero;
    void FixedUpdate()
    {
        // In FixedUpdate, Time.deltaTime is the fixed step. Moving 0.1 over a 0.02 step gives 5.
        rigidBody.velocity = (rigidBody.position - lastPosition) / Time.deltaTime;

        velocity = rigidBody.velocity;

        foreach (var attachedRb in attachedRbs)
        {
            // GetPointVelocity includes spin, so bodies far from the centre get a larger velocity
            // when the hand turns.
            attachedRb.velocity = rigidBody.GetPointVelocity(attachedRb.position);
        }
        if (!Input.GetKey(key))
        {
            foreach (var attachedRb in attachedRbs)
            {
                attachedRb.isKinematic = false;
                attachedRb.transform.SetParent(null);
                // Released objects always go to Default, whatever layer they started on.
                attachedRb.gameObject.layer = LayerMask.NameToLayer("Default");
            }
            attachedRbs.Clear();
        }
        lastPosition = rigidBody.position;
    }
}
