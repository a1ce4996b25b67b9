/*
 * Loads level 1, checks the home tile sits at x 20, z 10, foxes stand on park tiles and each
 * neighbour on a plot, then runs 52 steps and checks each neighbour's navigation destination stays
 * near its plot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void HomeInTheMiddleTilesElsewhereNeighboursOnTheirPlots()
    {
        Play.Load(1);
        var world = World.instance;
        var home = World.Home.transform.position;
        Assert.Equal((20f, 10f), (home.x, home.z));
        Assert.True(world.GetGridItem(home).isHome);
        Assert.Equal(12, world.transform.childCount);
        for (var i = 0; i < world.transform.childCount; i++)
            Assert.True(world.transform.GetChild(i).gameObject == World.Home || Vector3.Distance(world.transform.GetChild(i).position, home) > 1);
        foreach (var fox in Play.All<CollectibleItem>().Where(c => c.name == "Fox(Clone)"))
            Assert.StartsWith("Park", world.GetGridItem(fox.transform.position).gameObject.name);
        var neighbours = Play.All<Neighbor>();
        Assert.NotEmpty(neighbours);
        var plots = neighbours.Select(n => world.GetGridItem(n.transform.position).gameObject).ToArray();
        // Each neighbour's position must match its plot's position exactly.
        Assert.All(neighbours.Zip(plots), p => Assert.Equal(p.First.transform.position, p.Second.transform.position));
        Assert.All(plots, p => Assert.StartsWith("Plot", p.name));

        Play.Run(52);
        Assert.DoesNotContain("Exception", Play.Log.ToString());
        // The plots are taken before the run, so destinations are measured against the starting
        // plots.
        foreach (var (neighbour, plot) in neighbours.Zip(plots))
        {
            var goal = neighbour.GetComponent<UnityEngine.AI.NavMeshAgent>().destination - plot.transform.position;
            // Clamp returns the value unchanged only inside minus 5 to 5, so an x offset of 6
            // becomes 5 and fails.
            Assert.True(Mathf.Clamp(goal.x, -5, 5) == goal.x && Mathf.Clamp(goal.z, -5, 5) == goal.z, $"{neighbour.name} heads for {goal} off its plot");
        }
    }
}
