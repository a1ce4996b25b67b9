/*
 * Animator state hook. When its state is entered, it finds the Neighbor on the animator's object
 * or a parent and plays the hello sound.
 */
using UnityEngine;

public class NeigbourHelloBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<Neighbor>().SayHello();
    }
}
