/*
 * Keeps one shared Player and its homeliness score, which changes as items are scored. Start gives
 * each item type a weight, fixed at 1 or drawn at random as 1 or -1. CalculateScore multiplies a
 * value by its type's weight and adds it to homeliness, kept between 0 and homelinessGoal. A loss
 * shows sweat with a displeased sound, and a gain shows hearts with a pleased one. isCarryingItem
 * reports whether any child Grabber holds a rigidbody.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    static public Player instance;

    public bool isCarryingItem {
        get {
            // Child Grabbers are searched on every read, so the result follows the current grip
            // and is true as soon as one of them holds anything.
            foreach (Grabber grabber in GetComponentsInChildren<Grabber>()) {
                if (grabber.attachedRbs.Count > 0) {
                    return true;
                }
            }
            return false;
        }
        private set { }
    }

    public float homeliness;
    public float homelinessGoal = 1000f;
    public Transform rightHand, leftHand;
    public ParticleSystem sweat;
    public ParticleSystem hearts;
    AudioSource audioSource;
    public Dictionary<Item.ItemType, float> scoreWeights = new Dictionary<Item.ItemType, float>(){
        {Item.ItemType.Entertainment , 1},
        {Item.ItemType.Family , 1},
        {Item.ItemType.Garden , 1},
        {Item.ItemType.InteriorDesign , 0},
        {Item.ItemType.Pet , 1},
        {Item.ItemType.Social , 0},
        {Item.ItemType.Decoration , 0},           
        {Item.ItemType.Bed , 0},
        {Item.ItemType.Generic , 1},
          
    };

    public Dictionary<Item.ItemType, int> itemAmounts = new Dictionary<Item.ItemType, int>();

    /// <summary>
    /// Only the first Player gets an AudioSource wired up; a later one destroys its own object and
    /// leaves the existing instance in place.
    /// </summary>
    private void Awake() {
        if(instance == null) {
            instance = this;

            if(!gameObject.GetComponent<AudioSource>())
                gameObject.AddComponent<AudioSource>();

            audioSource = gameObject.GetComponent<AudioSource>();
        }
        else if(instance != this) {
            Destroy(gameObject);
        }

        
    }

    private void Start() {
        scoreWeights[Item.ItemType.Entertainment] = 1;
        scoreWeights[Item.ItemType.Family] = 1;

        // Mathf.Sign returns 1 for zero or positive input and -1 for negative input, so each
        // randomized type ends up liked or disliked with about equal odds.
        scoreWeights[Item.ItemType.Garden] = Mathf.Sign(
             Random.Range(-1f, 1f)
        );
        if (scoreWeights[Item.ItemType.Garden] == 0) {
            scoreWeights[Item.ItemType.Garden] = 1;
        }

        scoreWeights[Item.ItemType.InteriorDesign] = Mathf.Sign(
             Random.Range(-1f, 1f)
        );
        if (scoreWeights[Item.ItemType.InteriorDesign] == 0) {
            scoreWeights[Item.ItemType.InteriorDesign] = 1;
        }

        scoreWeights[Item.ItemType.Pet] = Mathf.Sign(
             Random.Range(-1f, 1f)
        );
        if (scoreWeights[Item.ItemType.Pet] == 0) {
            scoreWeights[Item.ItemType.Pet] = 1;
        }

        scoreWeights[Item.ItemType.Social] = Mathf.Sign(
             Random.Range(-1f, 1f)
        );
        if (scoreWeights[Item.ItemType.Social] == 0) {
            scoreWeights[Item.ItemType.Social] = 1;
        }

        scoreWeights[Item.ItemType.Decoration] = Mathf.Sign(
             Random.Range(-1f, 1f)
        );
        if (scoreWeights[Item.ItemType.Decoration] == 0) {
            scoreWeights[Item.ItemType.InteriorDesign] = 1;
        }
        scoreWeights[Item.ItemType.Bed] = 1;


    }

    public void CalculateScore( Item.ItemType itemType, float value) {
        // With homeliness 995 and a goal of 1000, a weighted gain of 10 stops at 1000, while
        // weight -1 and value 10 drop it to 985.
        homeliness = Mathf.Clamp(homeliness + scoreWeights[itemType] * value,0, homelinessGoal );
        if (scoreWeights[itemType] * value < 0) {
                
            // An effect restarts only after its last burst has stopped, so fast scoring does not
            // stack particles or sounds; a zero change plays nothing.
            if (!sweat.isPlaying) {
                sweat.Play();
                audioSource.PlayOneShot(AudioConfig.Instance.unEnjoymentSound);
            }
        }else if ( (scoreWeights[itemType] * value) > 0) {
            if (!hearts.isPlaying) {
                hearts.Play();
                audioSource.PlayOneShot(AudioConfig.Instance.RandomEnjoymentSound());
            }
        }
    }

}
