/*
 * Holds the scene's shared audio clips behind a static Instance that Awake assigns. If a second
 * copy wakes, it logs an error and replaces the first. The Random helpers each pick one clip from
 * their array.
 */
using UnityEngine;

public class AudioConfig : MonoBehaviour
{
    public static AudioConfig Instance { get; private set; }

    public AudioClip[] collisionSounds;
    public AudioClip[] getHitSounds;

    public AudioClip neighbourFaintSound;
    public AudioClip neighborHello;
    public AudioClip neighborAngry;

    public AudioClip[] enjoymentSounds;

    public AudioClip unEnjoymentSound;

    private void Awake()
    {
        if (Instance)
        {
            Debug.LogError("Multiple AudioConfigs detected, there can be only one!");
        }
        Instance = this;
    }

    public AudioClip RandomCollisionSound()
    {
        // The integer Random.Range excludes its upper bound, so the index stays within 0 to
        // Length-1.
        return collisionSounds[Random.Range(0, collisionSounds.Length)];
    }

    public AudioClip RandomGetHitSound()
    {
        return getHitSounds[Random.Range(0, getHitSounds.Length)];
    }

    public AudioClip RandomEnjoymentSound()
    {
        return enjoymentSounds[Random.Range(0, enjoymentSounds.Length)];
    }
}
