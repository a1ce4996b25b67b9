/*
 * Abstract base for objects that have an actionValue and respond to Interact with a force.
 * Subclasses define the effect.
 */
using UnityEngine;

public abstract class InteractableItem : MonoBehaviour
{
    public float actionValue;

    public abstract void Interact(float interactionForce);
}
