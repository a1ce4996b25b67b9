/*
 * Tests the edge cases the jobs rest on: score clamping, a home count stopped at zero, jump and
 * turn guards, what the Grabber skips, neighbour moods and hits, and Escape. Each test loads a
 * fresh scene and reuses the helpers of JobTests.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Type = Item.ItemType;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void ScoreClampsAtZeroAndAtTheGoalAndTheFeedbackStillPlays()
    {
        Play.Load(1);
        Play.Run(1);
        var player = Player.instance;
        // Worked: 5 - 20 = -15 must clamp to 0, and goal - 5 + 20 = goal + 15 must clamp to the
        // goal, which also needs a Family weight of 1 at seed 1. Both particles must still play
        // after the clamped calls.
        player.homeliness = 5;
        player.CalculateScore(Type.Family, -20);
        Assert.Equal(0, player.homeliness);
        player.homeliness = player.homelinessGoal - 5;
        player.CalculateScore(Type.Family, 20);
        Assert.Equal(player.homelinessGoal, player.homeliness);
        Assert.True(player.sweat.isPlaying && player.hearts.isPlaying);
    }

    [Fact]
    public void HomeCountNeverDropsBelowZeroWhileTheScoreStillDrops()
    {
        Play.Load(1);
        Play.Run(2);
        var item = JobTests.AnyItem();
        (item.itemType, item.itemValue) = (Type.Family, 10);
        item.transform.position = World.Home.transform.position;
        Play.Run(1);
        (Player.instance.itemAmounts[Type.Family], Player.instance.homeliness) = (0, 50);
        // The count is forced to 0 while the item is still inside; leaving must keep it at 0
        // rather than -1, yet bring homeliness from 50 down to 40.
        item.transform.position += new Vector3(0, 0, 30);
        Play.Run(1);
        Assert.Equal((0, 40f), (Player.instance.itemAmounts[Type.Family], Player.instance.homeliness));
    }

    [Fact]
    public void NoJumpInTheAirAndNoTurningWhileAMouseButtonIsHeld()
    {
        Play.Load(1);
        Play.Run(2);
        var body = Player.instance.GetComponent<Rigidbody>();
        Host.Press(KeyCode.E);
        Play.Run(10);
        Host.Release(KeyCode.E);
        Play.Run(1);
        var rising = body.velocity.y;
        // Pressing E again while the player still rises must not jump again, so two frames of
        // gravity leave the upward velocity lower.
        Host.Press(KeyCode.E);
        Play.Run(2);
        Assert.True(body.velocity.y < rising);
        // While the right button is held, mouse x must not turn the player, which still faces
        // exactly +z.
        Host.Press(KeyCode.Mouse1);
        Host.Mouse(1, 0);
        Play.Run(5);
        Assert.Equal(Vector3.forward, body.transform.forward);
    }

    [Fact]
    public void GrabberIgnoresABodyOnAnotherLayerAndAColliderWithoutABody()
    {
        Play.Load(1);
        Play.Run(2);
        var hand = Player.instance.rightHand;
        var item = JobTests.AnyItem();
        item.transform.position = hand.position;
        item.gameObject.layer = 5;
        // The item on layer 5 and the post, whose collider has no Rigidbody, must both be passed
        // over without an exception reaching the log.
        new GameObject("Post").AddComponent<BoxCollider>().transform.position = hand.position;
        Host.Press(KeyCode.Space);
        Play.Run(3);
        Assert.False(Player.instance.isCarryingItem);
        Assert.DoesNotContain("Exception", Play.Log.ToString());
    }

    [Fact]
    public void AShyNeighbourRunsAway()
    {
        var neighbour = JobTests.Near(0, 8);
        neighbour.greet = false;
        Play.Run(100);
        Assert.True(JobTests.Distance(neighbour) > 12);
        Assert.DoesNotContain("plays hello", Play.Log.ToString());
    }

    [Fact]
    public void AWaveWhileCarryingAngersInstead()
    {
        var neighbour = JobTests.Near(0, 8);
        // The item is held through 200 frames while the neighbour approaches, so the wave comes
        // while the player is carrying.
        JobTests.AnyItem().transform.position = Player.instance.rightHand.position;
        Host.Press(KeyCode.Space);
        Play.Run(200);
        Assert.True(Player.instance.isCarryingItem);
        Player.instance.homeliness = 50;
        Host.Press(KeyCode.Mouse0);
        Host.Mouse(0, 5);
        Play.Run(20);
        Assert.True(Player.instance.homeliness < 50);
        Assert.True(neighbour.angry.isPlaying && !neighbour.hearts.isPlaying);
        Assert.Contains("Neighbour(Clone) plays grr", Play.Log.ToString());
    }

    [Fact]
    public void ASlowHandDoesNotHurtAFastOneHurtsAndAtZeroTheNeighbourFaints()
    {
        var neighbour = JobTests.Near(1.5f, 0);
        Host.Press(KeyCode.Mouse1);
        Host.Mouse(0.5f, 0);
        Play.Run(200);
        Assert.Equal(5, neighbour.health);
        // A mouse x of 0.5 is too slow to hurt. After a swing back, health is set to 1 and a fast
        // swing must take it to 0, play blood and a hurt sound before the faint, and hand the body
        // from its NavMeshAgent to physics.
        Host.Mouse(-50, 0);
        Play.Run(20);
        neighbour.health = 1;
        Host.Mouse(50, 0);
        Play.Run(20);
        Assert.Equal(0, neighbour.health);
        Assert.True(neighbour.blood.isPlaying);
        Assert.Matches("plays (ouch|oof)(.|\n)*plays faint", Play.Log.ToString());
        Assert.False(neighbour.GetComponent<NavMeshAgent>().enabled || neighbour.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void EscapeIsIgnoredInTheMainMenuAndTheWinScreenOpensOnce()
    {
        Play.Load(0);
        Host.Press(KeyCode.Escape);
        Play.Run(1);
        Assert.True(Play.Field<GameObject>(Play.All<MainMenu>()[0], "menuPanel").activeSelf);
        Play.Load(1);
        Play.Run(1);
        Player.instance.homeliness = Player.instance.homelinessGoal;
        Play.Run(1);
        var menu = Play.All<MainMenu>()[0];
        var panel = Play.Field<GameObject>(menu, "menuPanel");
        Assert.Equal((0f, true), (Time.timeScale, Play.Field<GameObject>(menu, "winText").activeSelf));
        // With the win screen up and the panel hidden by hand, Escape must not open the panel
        // again.
        panel.SetActive(false);
        Host.Press(KeyCode.Escape);
        Play.Run(1);
        Assert.False(panel.activeSelf);
    }
}
