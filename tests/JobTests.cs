/*
 * Each test loads a scene with Play.Load, runs frames with Play.Run and drives keys and mouse
 * through Host, then checks script state or the lines printed into Play.Log. Load replaces that
 * log, so a test sees only its own output. Scene 0 holds the main menu and a Navigator walker, and
 * scene 1 holds the game with the player, neighbours, collectibles and home. The tests share
 * global state such as Player.instance and Time.timeScale, and the assembly runs them one at a
 * time. Near, Distance and AnyItem are reused by RuleTests.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Type = Item.ItemType;

/// <summary>One test a job of shared/JOBS.md, through the scenes of example/ (World's is in WorldTests).</summary>
public class JobTests
{
    /// <summary>
    /// Takes whichever collectible FindObjectsOfType lists first, of no set kind, so callers place
    /// it and, where the score matters, set its type and value themselves.
    /// </summary>
    internal static BasicCollectible AnyItem() => Play.All<BasicCollectible>()[0];

    /// <summary>One neighbour left, placed beside the player once it has started; the others are switched off.</summary>
    internal static Neighbor Near(float x, float z)
    {
        Play.Load(1);
        Play.Run(52);
        var neighbours = Play.All<Neighbor>();
        foreach (var other in neighbours.Skip(1))
            other.gameObject.SetActive(false);
        neighbours[0].transform.position = Player.instance.transform.position + new Vector3(x, 0, z);
        // A Social weight fixed at 1 removes the seed's like or dislike of neighbours, so a wave
        // scores its value with a plus sign.
        Player.instance.scoreWeights[Type.Social] = 1;
        return neighbours[0];
    }

    internal static float Distance(Component a) => Vector3.Distance(a.transform.position, Player.instance.transform.position);

    [Fact]
    public void PlayerLikesAreRandomAndScoresAddWeightTimesValue()
    {
        // Across seeds 1 to 8, the distinct Garden weights must be exactly -1 and 1, so both a
        // like and a dislike occur and no other weight does.
        var gardens = Enumerable.Range(1, 8).Select(seed =>
        {
            Play.Load(1, seed);
            Play.Run(1);
            return Player.instance.scoreWeights[Type.Garden];
        }).Distinct().OrderBy(w => w);
        Assert.Equal(new[] { -1f, 1f }, gardens);
        var player = Player.instance;
        // Worked: 100 + (-1 × 30) + w × 50 = 120 gives a Family weight w of 1 in the scene the
        // last seed, 8, left loaded.
        player.homeliness = 100;
        player.scoreWeights[Type.Garden] = -1;
        player.CalculateScore(Type.Garden, 30);
        player.CalculateScore(Type.Family, 50);
        Assert.Equal(120, player.homeliness);
        Assert.True(player.sweat.isPlaying && player.hearts.isPlaying);
        // Assert.Matches is unanchored, so other lines may come before or after, but these three
        // must follow one another in this order.
        Assert.Matches("Player plays ugh at 1\nHearts plays\nPlayer plays (yay|aah) at 1\n", Play.Log.ToString());
    }

    [Fact]
    public void CharacterMoverWalksTurnsAndJumps()
    {
        Play.Load(1);
        Play.Run(5);
        var player = Player.instance.transform;
        var start = player.position;
        Host.Press(KeyCode.W);
        Play.Run(25);
        Assert.True(player.position.z - start.z > 0.1f);
        var animator = Play.Field<Animator>(player.GetComponent<CharacterMover>(), "animator");
        Assert.True(animator.GetFloat("walkSpeed") > 0.5f);
        Assert.Equal(0, animator.GetFloat("walkAngle"), 1);
        Host.Release(KeyCode.W);
        // With W released, a mouse x of 1 for 9 frames must turn the player a quarter turn from
        // its starting +z heading, to face +x.
        Host.Mouse(1, 0);
        Play.Run(9);
        Assert.Equal(1, player.forward.x, 3);
        Host.Press(KeyCode.E);
        Play.Run(10);
        Assert.True(player.position.y > 0.5f);
    }

    [Fact]
    public void HandControllerMovesTheLeftHandUpToItsLimitAndTheIKGoalFollows()
    {
        Play.Load(1);
        Play.Run(2);
        var player = Player.instance;
        var rightHand = player.rightHand.position;
        Host.Press(KeyCode.Mouse0);
        // Left button and mouse y 5 held for 60 frames raise the left hand to its limit, an
        // expected height of 1.2 + sin 80°, about 2.185, compared to two decimals.
        Host.Mouse(0, 5);
        Play.Run(60);
        Assert.Equal(1.2f + MathF.Sin(80 * Mathf.Deg2Rad), player.leftHand.position.y, 2);
        Assert.Equal(rightHand, player.rightHand.position);
        var animator = player.GetComponentsInChildren<HandController>()[0].GetComponent<Animator>();
        Assert.Equal(player.leftHand.position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
    }

    [Fact]
    public void GrabberCarriesWhileSpaceIsHeldAndDropsWithTheHandsVelocity()
    {
        Play.Load(1);
        Play.Run(2);
        var hand = Player.instance.rightHand;
        var item = AnyItem().GetComponent<Rigidbody>();
        item.position = hand.position;
        Host.Press(KeyCode.Space);
        Play.Run(2);
        Assert.Same(hand, item.transform.parent);
        Assert.True(item.isKinematic && Player.instance.isCarryingItem);
        Assert.Equal(9, item.gameObject.layer);
        // The right button with mouse x 5 swings the hand for 3 frames; after Space is released,
        // the item must carry the Grabber's velocity, whose magnitude must exceed 1, matching its
        // x to three decimals.
        Host.Press(KeyCode.Mouse1);
        Host.Mouse(5, 0);
        Play.Run(3);
        Host.Release(KeyCode.Space);
        Play.Run(1);
        var velocity = hand.GetComponent<Grabber>().velocity;
        Assert.Null(item.transform.parent);
        Assert.False(item.isKinematic || Player.instance.isCarryingItem);
        Assert.Equal(0, item.gameObject.layer);
        Assert.True(velocity.magnitude > 1);
        Assert.Equal(velocity.x, item.velocity.x, 3);
    }

    [Fact]
    public void AttractorPullsABodyInItsBoxWhileQIsHeld()
    {
        Play.Load(1);
        Play.Run(2);
        var item = AnyItem().transform;
        item.position = Player.instance.transform.position + new Vector3(0, 0, 2);
        Host.Press(KeyCode.Q);
        Play.Run(10);
        Assert.True(Distance(item) < 1.8f);
        Assert.Contains("Attractor found a rigidbody", Play.Log.ToString());
    }

    [Fact]
    public void HomeCountsAndScoresWhatEntersAndUncountsWhatLeaves()
    {
        Play.Load(1);
        Play.Run(2);
        var item = AnyItem();
        (item.itemType, item.itemValue) = (Type.Family, 10);
        // Three units east of the home's centre counts as inside, giving a count of 1 and a
        // homeliness of 10. Moving 30 units along z takes the item out, and both values must drop
        // back to 0.
        item.transform.position = World.Home.transform.position + new Vector3(3, 0, 0);
        Play.Run(1);
        Assert.Equal((1, 10f), (Player.instance.itemAmounts[Type.Family], Player.instance.homeliness));
        item.transform.position += new Vector3(0, 0, 30);
        Play.Run(1);
        Assert.Equal((0, 0f), (Player.instance.itemAmounts[Type.Family], Player.instance.homeliness));
    }

    [Fact]
    public void BasicCollectibleHighlightsOnlyWhatThePlayerLikes()
    {
        // Seed 3 leaves at least one unhighlighted item. A highlight child must exist exactly when
        // weight × value is positive; weight -1 and value 10, for example, give -10 and no child.
        // Junk is left out because it only logs.
        Play.Load(1, 3);
        Play.Run(2);
        var items = Play.All<BasicCollectible>().Where(i => i.name != "Junk(Clone)").ToArray();
        Assert.All(items, i => Assert.Equal(Player.instance.scoreWeights[i.itemType] * i.itemValue > 0, i.transform.childCount == 1));
        Assert.Contains(items, i => i.transform.childCount == 0);
        Assert.Contains("Junk(Clone) doesn't have highlight prefab", Play.Log.ToString());
    }

    [Fact]
    public void NeighbourComesToGreetAndAWaveScoresSocialOnce()
    {
        // The neighbour starts 8 units ahead. A homeliness of exactly 5 after 20 frames of waving
        // shows the greeting scores once rather than every frame, and 300 frames later the
        // neighbour must have walked off again.
        var neighbour = Near(0, 8);
        Play.Run(200);
        Assert.True(Distance(neighbour) <= 2);
        Assert.Contains("Neighbour(Clone) plays hello", Play.Log.ToString());
        Host.Press(KeyCode.Mouse0);
        Host.Mouse(0, 5);
        Play.Run(20);
        Assert.Equal(5, Player.instance.homeliness);
        Assert.True(neighbour.hearts.isPlaying);
        Play.Run(300);
        Assert.True(Distance(neighbour) > 2);
    }

    [Fact]
    public void NeighbourHelloBehaviourSaysHelloOnEnteringTheState()
    {
        Play.Load(1);
        Play.Run(1);
        // The Animator runs a state's behaviours as soon as its bool turns true, so the hello is
        // logged without running a frame.
        Play.All<Neighbor>()[0].GetComponentsInChildren<Animator>()[0].SetBool("sayingHello", true);
        Assert.Contains("Neighbour(Clone) plays hello at 1", Play.Log.ToString());
    }

    [Fact]
    public void NavigatorSendsTheWalkerToItsGoalAfterASecond()
    {
        Play.Load(0);
        Play.Run(50);
        var walker = Play.All<Navigator>()[0];
        Assert.Equal(Vector3.zero, walker.transform.position);
        Play.Run(150);
        Assert.Equal(walker.goal.position, walker.transform.position);
    }

    [Fact]
    public void ObjectSpawnerSpawnsWithItsProbabilityAndRemovesItself()
    {
        Play.Load(1);
        var spawners = Play.All<ObjectSpawner>();
        // Probabilities alternate 0, 1, 0, 1 by index, so only odd indices spawn. With 5 spawners,
        // indices 1 and 3 add 2 items, which is 5 / 2 in integer division.
        for (var i = 0; i < spawners.Length; i++)
            spawners[i].probability = i % 2;
        var before = Play.All<CollectibleItem>().Length;
        Play.Run(1);
        Assert.Empty(Play.All<ObjectSpawner>());
        Assert.Equal(before + spawners.Length / 2, Play.All<CollectibleItem>().Length);
    }

    [Fact]
    public void CollisionSoundsAreSilentForFiveSecondsThenPlayAtSpeedOverTen()
    {
        Play.Load(1);
        Play.Run(2);
        // Bump sets the first item 0.2 from the second, moving at 3 along x, and runs a frame. The
        // later bump must sound both items at 0.3, the speed 3 over 10, on consecutive lines,
        // since .* does not cross a line break.
        var (a, b) = (Play.All<BasicCollectible>()[0].GetComponent<Rigidbody>(), Play.All<BasicCollectible>()[1].transform);
        void Bump()
        {
            (b.position, a.position, a.velocity) = (new Vector3(20, 0, 40), new Vector3(20.2f, 0, 40), new Vector3(3, 0, 0));
            Play.Run(1);
        }
        Bump();
        Assert.DoesNotContain("(Clone) plays", Play.Log.ToString());
        Play.Run(250);
        Bump();
        Assert.Matches(@"\(Clone\) plays (thud|clack) at 0.3\n.*\(Clone\) plays (thud|clack) at 0.3", Play.Log.ToString());
    }

    [Fact]
    public void AudioConfigPicksAtRandomAndASecondOneReplacesTheFirst()
    {
        Play.Load(1);
        var first = AudioConfig.Instance;
        Assert.Equal(new[] { "clack", "thud" }, Enumerable.Range(0, 30).Select(_ => first.RandomCollisionSound().name).Distinct().OrderBy(n => n));
        var second = new GameObject("Second").AddComponent<AudioConfig>();
        Assert.Same(second, AudioConfig.Instance);
        Assert.Contains("Error: Multiple AudioConfigs detected, there can be only one!", Play.Log.ToString());
    }

    [Fact]
    public void UIShowsHomelinessOverTheGoal()
    {
        Play.Load(1);
        Play.Run(1);
        // A slider value of 0.333 is 333 over a goal of 1000, and some Text must show the whole
        // percentage, 33.
        Player.instance.homeliness = 333;
        Play.Run(1);
        Assert.Equal(0.333f, Play.All<Slider>()[0].value, 3);
        Assert.Contains(Play.All<Text>(), t => t.text == "33");
    }

    [Fact]
    public void HelpListsLikesAndDislikesFromThePlayersWeights()
    {
        Play.Load(1);
        Play.Run(1);
        // Electronics and Modest furnitures are not set here, so their seed-1 weights must already
        // be a like and a dislike.
        foreach (var (type, weight) in new[] { (Type.Social, -1), (Type.InteriorDesign, 1), (Type.Pet, -1), (Type.Garden, 1), (Type.Decoration, 1) })
            Player.instance.scoreWeights[type] = weight;
        Play.All<MainMenu>()[0].OnHelpClicked();
        Play.Run(1);
        Assert.Equal("Things I like:\n-Nice furnitures\n-Flowers\n-Decorations\n-Electronics\n\n\nThings I hate:\n-Neighbors\n-Modest furnitures\n-Animals\n",
            Play.All<Help>()[0].text.text);
    }

    [Fact]
    public void MainMenuHelpNewGamePauseAndQuit()
    {
        Play.Load(0);
        var menu = Play.All<MainMenu>()[0];
        menu.OnHelpClicked();
        Assert.StartsWith("Carry home", Play.All<Text>().Single().text);
        menu.OnHelpBackClicked();
        Assert.Empty(Play.All<Text>());
        Time.timeScale = 0;
        menu.OnNewGameClicked();
        Play.Run(2);
        Assert.Equal((1, 1f), (SceneManager.GetActiveScene().buildIndex, Time.timeScale));
        // Escape is released and a frame is run before the second press so that it counts as a new
        // press. The first press pauses and unlocks the cursor, and the second resumes and locks
        // it.
        Host.Press(KeyCode.Escape);
        Play.Run(1);
        Assert.Equal((0f, CursorLockMode.None), (Time.timeScale, Cursor.lockState));
        Host.Release(KeyCode.Escape);
        Play.Run(1);
        Host.Press(KeyCode.Escape);
        Play.Run(1);
        Assert.Equal((1f, CursorLockMode.Locked), (Time.timeScale, Cursor.lockState));
        Play.All<MainMenu>()[0].OnQuitClicked();
        Assert.True(Host.quit);
    }

    [Fact]
    public void HomeArrowPointsAtTheHome()
    {
        Play.Load(1);
        Play.Run(1);
        // A dot product above 0.999 allows the arrow at most about 2.56 degrees off the direction
        // to home, the arc cosine of 0.999.
        Player.instance.transform.position = new Vector3(3, 0, 27);
        Play.Run(1);
        var arrow = Play.All<HomeArrow>()[0].transform;
        Assert.True(Vector3.Dot(arrow.forward, (World.Home.transform.position - arrow.position).normalized) > 0.999f);
    }

    [Fact]
    public void AttractorGizmoDrawsItsBoxInTheAttractorsSpace()
    {
        Play.Load(1);
        var attractor = Play.All<Attractor>()[0];
        // After a quarter turn about y, the centre printed at the attractor plus (2, 0.5, 0)
        // matches a local offset of (0, 0.5, 2) at unit scale. The size (1, 1, 2) is printed as
        // given, not turned.
        attractor.transform.Rotate(0, 90, 0);
        typeof(Attractor).GetMethod("OnDrawGizmosSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(attractor, null);
        Assert.Contains($"Gizmos draws a wire cube at {attractor.transform.position + new Vector3(2, 0.5f, 0)} of size (1.00, 1.00, 2.00)", Play.Log.ToString());
    }
}
