/*
 * One second after Start, sends this object's NavMeshAgent to the goal's position at that moment.
 * Later moves of the goal are not followed.
 */
using UnityEngine;
using UnityEngine.AI;

public class Navigator : MonoBehaviour
{
    public Transform goal;

    void Start()
    {
        this.Invoke("Go", 1.0f);
    }

    public void Go()
    {
        GetComponent<NavMeshAgent>().destination = goal.position;
    }
}
