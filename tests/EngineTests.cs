/*
 * Checks three script jobs on small hand-built scenes instead of the full scene: EnemyChange
 * replacing its placeholder, one step of CameraFollow's smoothing, and the Shuffle extension. Each
 * scene is built inside Engine.Open and advanced one Engine.Frame before the asserts. Parallel
 * runs are turned off because Engine's state is shared and static.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scripts' own jobs on a few objects, run by the engine stand-in.
public class EngineTests
{
    [Fact]
    public void EnemyChangeReplacesItsPlaceholderWithAnEnemyPrefab()
    {
        GameObject slot = null, placeholder = null;
        Engine.Open(() =>
        {
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject prefab = new GameObject("Enemy Red") { transform = { parent = prefabs.transform } };
            slot = new GameObject("Slot") { transform = { position = new Vector3(3, 0, 1) } };
            placeholder = new GameObject("Placeholder") { transform = { parent = slot.transform } };
            placeholder.AddComponent<EnemyChange>().Enemies = new[] { prefab };
        });
        Engine.Frame();

        Assert.True(placeholder == null);
        Assert.Equal(1, slot.transform.childCount);
        Assert.Equal("Enemy Red", slot.transform.GetChild(0).name);
        // The slot is at x 3, so the copy placed in the slot lands at x 3.
        Assert.Equal(3f, slot.transform.GetChild(0).position.x);
    }

    [Fact]
    public void CameraFollowMovesTowardTargetPlusOffsetBySmoothSpeed()
    {
        GameObject rig = null;
        Engine.Open(() =>
        {
            GameObject target = new GameObject("Target") { transform = { position = new Vector3(10, 0, 0) } };
            rig = new GameObject("Rig");
            CameraFollow follow = rig.AddComponent<CameraFollow>();
            follow.target = target.transform;
            follow.offset = new Vector3(0, 2, 0);
            follow.smoothSpeed = 0.5f;
        });
        Engine.Frame();

        // The goal is target plus offset, (10, 2, 0); with smoothSpeed 0.5 one frame from the
        // origin gets halfway, to (5, 1, 0).
        Assert.Equal(new Vector3(5, 1, 0), rig.transform.position);
    }

    [Fact]
    public void ShuffleKeepsTheSameItems()
    {
        List<int> items = Enumerable.Range(0, 20).ToList();
        items.Shuffle();
        // Sorting before comparing checks that the items are the same set, not that their order
        // changed.
        Assert.Equal(Enumerable.Range(0, 20), items.OrderBy(i => i));
    }
}
