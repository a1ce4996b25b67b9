/*
 * Turns this object every frame so its forward axis points at World.Home.
 */
using UnityEngine;

public class HomeArrow : MonoBehaviour
{
    private void Update()
    {
        transform.LookAt(World.Home.transform);
    }
}
