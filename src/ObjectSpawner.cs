/*
 * On Start, spawns one random prefab from objects at this object's position and rotation with the
 * given probability, for example about 30% of the time at 0.3. It then destroys itself either way.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public float probability = 1f;
    public GameObject[] objects;

    void Start()
    {
        if (UnityEngine.Random.value < probability)
        {
            Instantiate(objects[UnityEngine.Random.Range(0, objects.Length)], transform.position, transform.rotation);
        }
        Destroy(gameObject);
    }
}
