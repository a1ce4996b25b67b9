/*
 * Plays a random collision clip on each impact, with volume scaled by impact speed. Sound stays
 * muted for the first five seconds after Start.
 */
using UnityEngine;

public class CollisionSounds : MonoBehaviour
{
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        if (!audioSource)
            audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.mute = true;
        // Collisions in this window are silent. EnableAudio also sets the falloff distance to 20.
        Invoke("EnableAudio", 5f);

    }

    void EnableAudio()
    {
        audioSource.mute = false;
        audioSource.maxDistance = 20f;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (audioSource)
        {
            // Volume is relative speed divided by 10, so a 5 m/s hit plays at 0.5.
            audioSource.PlayOneShot(AudioConfig.Instance.RandomCollisionSound(), collision.relativeVelocity.magnitude / 10f);
        }
    }
}
