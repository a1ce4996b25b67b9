/*
 * Runs a neighbour character on the navmesh. Start waits one second, then DoStart finds the home
 * plot and starts two self-restarting coroutines. OrderChange picks a new random order every 5 to
 * 30 seconds. CheckDistanceToPlayer runs every 0.1 to 0.2 seconds and switches to greeting or
 * fleeing, rewards a hand wave and penalises carrying. Update picks wander points, counts down the
 * greeting cooldown, faints at zero health and drives the animator. These parts share
 * currentOrder, previousOrder, greetingTimer and the agent's stoppingDistance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Neighbor : MonoBehaviour
{
    public float playerDetectDistance = 15f;
    public bool greet = true;
    private float greetingInterval = 60f;
    /// <summary>
    /// -1 means greeting is allowed. After a wave it counts up from 0 and goes back to -1 once it
    /// passes 60 seconds.
    /// </summary>
    private float greetingTimer = -1;

    public float health = 5f;

    private enum Order
    {
        HangAround,
        Roam,
        GreetPlayer,
        RunAway
    }

    private Order currentOrder;
    /// <summary>
    /// The order to return to when greeting or fleeing ends.
    /// </summary>
    private Order previousOrder;

    private World.GridItem homePlot;
    private World.GridItem currentPlot;

    private NavMeshAgent navMeshAgent;

    /// <summary>
    /// Hand heights from the last check, used to see a hand cross the wave line going upward.
    /// </summary>
    private float rightHandPreviousHeight;
    private float leftHandPreviousHeight;

    public ParticleSystem blood;
    public ParticleSystem hearts;
    public ParticleSystem angry;

    private AudioSource audioSource;

    [SerializeField]
    private Animator animator = null;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Setup is delayed through Invoke. Until it runs, navMeshAgent is null and Update does
        // nothing.
        Invoke("DoStart", 1.0f);
    }

    void DoStart()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        homePlot = World.instance.GetGridItem(transform.position);
        currentPlot = homePlot;
        navMeshAgent.destination = GetRandomPositionOnPlot();
        StartCoroutine(CheckDistanceToPlayer());
        StartCoroutine(OrderChange());
    }


    private void Update()
    {
        if (navMeshAgent && navMeshAgent.enabled)
        {
            if (!navMeshAgent.pathPending)
            {
                if (navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
                {
                    // A new random point is chosen only after arrival and stopping, and not while
                    // greeting or fleeing. stoppingDistance is reset to 0 because greeting sets it
                    // to 2.
                    if ((!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0f) && currentOrder != Order.GreetPlayer && currentOrder != Order.RunAway)
                    {
                        navMeshAgent.stoppingDistance = 0f;
                        Vector3 point = GetRandomPositionOnPlot();
                        navMeshAgent.destination = point;
                    }
                }
            }

            if (greetingTimer >= 0f)
            {
                greetingTimer += Time.deltaTime;
                if (greetingTimer > greetingInterval)
                {
                    greetingTimer = -1f;
                }
            }

            if (currentOrder == Order.GreetPlayer && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
            {
                // While greeting within reach, a player who dislikes Social gets a Social value of
                // 2 per second.
                if (Player.instance.scoreWeights[Item.ItemType.Social] < 0)
                {
                    Player.instance.CalculateScore(Item.ItemType.Social, 2 * Time.deltaTime);
                }
            }

            // Disabling the agent makes this run once, skips later Update work and ends the
            // distance coroutine. A non-kinematic body lets physics take over.
            if (health <= 0f && navMeshAgent.enabled)
            {
                audioSource.PlayOneShot(AudioConfig.Instance.neighbourFaintSound);
                navMeshAgent.enabled = false;
                GetComponent<Rigidbody>().isKinematic = false;
            }

            if (animator)
            {
                animator.SetFloat("walkSpeed", navMeshAgent.velocity.magnitude);
                animator.SetBool("sayingHello", currentOrder == Order.GreetPlayer && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance);
            }
        }
    }

    IEnumerator OrderChange()
    {
        float nextChange = Random.Range(5f, 30f);
        float timer = 0f;
        do
        {
            timer += Time.deltaTime;
            yield return null;
        } while (timer < nextChange);
        // The integer Random.Range excludes 3, so this picks HangAround, Roam or GreetPlayer and
        // never RunAway. Each run starts the next one and then ends, so only one chain is ever
        // active.
        currentOrder = (Order)Random.Range(0, 3);
        StartCoroutine(OrderChange());
    }

    public IEnumerator CheckDistanceToPlayer()
    {
        float interval = Random.Range(0.1f, 0.2f);
        float timer = 0;
        do
        {
            timer += Time.deltaTime;
            yield return null;
        } while (timer < interval);

        if (!navMeshAgent.enabled)
        {
            yield break;
        }

        float distance = Vector3.Distance(this.transform.position, Player.instance.transform.position);
        // Within detection range but outside reach, a greeter re-aims at the player on every
        // check. A non-greeter flees once to a point twice the range away from the player. For
        // example, with range 15 and the player to the south, the point is 30 to the north.
        if (distance < playerDetectDistance && distance > navMeshAgent.stoppingDistance)
        {
            if (greet && greetingTimer < 0)
            {
                if (currentOrder != Order.GreetPlayer)
                {
                    previousOrder = currentOrder;
                    currentOrder = Order.GreetPlayer;
                    navMeshAgent.stoppingDistance = 2f;
                }
                navMeshAgent.destination = Player.instance.transform.position;
            }
            else if (!greet && currentOrder != Order.RunAway)
            {
                var direction = transform.position - Player.instance.transform.position;
                navMeshAgent.destination = transform.position + direction.normalized * playerDetectDistance * 2;
                previousOrder = currentOrder;
                currentOrder = Order.RunAway;
            }
        }
        else if (distance > playerDetectDistance && currentOrder == Order.GreetPlayer)
        {
            currentOrder = previousOrder;
            navMeshAgent.stoppingDistance = 0f;
        }
        else if (distance <= navMeshAgent.stoppingDistance)
        {
            // A wave means a hand was below 1.3 above the player's feet at the last check and is
            // above it now. For example, 1.2 then 1.5 counts as a wave.
            bool rHandFlick = rightHandPreviousHeight < Player.instance.transform.position.y + 1.3f && Player.instance.rightHand.position.y > Player.instance.transform.position.y + 1.3f;
            bool lHandFlick = leftHandPreviousHeight < Player.instance.transform.position.y + 1.3f && Player.instance.leftHand.position.y > Player.instance.transform.position.y + 1.3f;
            if ((rHandFlick || lHandFlick) && !Player.instance.isCarryingItem)
            {
                Player.instance.CalculateScore(Item.ItemType.Social, 5);
                greetingTimer = 0f;
                currentOrder = previousOrder;
                if (!hearts.isPlaying)
                    hearts.Play();
            }
            else if (Player.instance.isCarryingItem)
            {
                // This applies on every check, so carrying nearby costs about 5 to 10 per second.
                // The angry particles and sound restart only once the particle effect has stopped
                // playing.
                Player.instance.CalculateScore(Item.ItemType.Generic, -1);
                if (!angry.isPlaying)
                {
                    angry.Play();
                    audioSource.PlayOneShot(AudioConfig.Instance.neighborAngry);
                }
            }
        }
        else if (currentOrder == Order.RunAway && distance > playerDetectDistance * 2)
        {
            currentOrder = previousOrder;
        }

        rightHandPreviousHeight = Player.instance.rightHand.position.y;
        leftHandPreviousHeight = Player.instance.leftHand.position.y;

        StartCoroutine(CheckDistanceToPlayer());
    }

    private Vector3 GetRandomPositionOnPlot()
    {
        // Plot coordinates x and y map to world x and z. Coordinates (2, 3) on 10×10 tiles give
        // centre (20, 30), x in 15 to 25 and z in 25 to 35, at height 0.
        var center = new Vector2(currentPlot.coordinates.x * World.instance.tileWidth, currentPlot.coordinates.y * World.instance.tileHeight);

        float x = Random.Range(center.x - World.instance.tileWidth / 2, center.x + World.instance.tileWidth / 2);
        float y = Random.Range(center.y - World.instance.tileHeight / 2, center.y + World.instance.tileHeight / 2);

        return new Vector3(x, 0, y);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (navMeshAgent && navMeshAgent.enabled)
        {
            // Any Grabber moving faster than 3 counts as a hit. With health 5, the fifth hit makes
            // Update faint the neighbour.
            if (other.GetComponent<Grabber>() && other.GetComponent<Grabber>().velocity.magnitude > 3f)
            {
                health -= 1;
                Player.instance.CalculateScore(Item.ItemType.Social, -4);
                if (blood)
                    blood.Play();
                Debug.Log(health);
                audioSource.PlayOneShot(AudioConfig.Instance.RandomGetHitSound());
            }
        }
    }

    public void SayHello()
    {
        audioSource.PlayOneShot(AudioConfig.Instance.neighborHello);
    }
}
