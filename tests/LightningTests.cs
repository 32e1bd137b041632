/*
 * Checks the Lightning and LightningGenerator components against the stub engine: each test makes
 * objects with At, sets up a bolt through Bolt, moves time on with Engine.Step and reads the drawn
 * line back with Points. Every test shares one static scene, so objects from earlier tests stay
 * around, and queries filter by position or name, or compare counts, to find their own.
 */
using UnityEngine;
using Xunit;

// One class: the stand-in has one scene per process, and xunit runs classes in parallel.
public class LightningTests
{
    static Transform At(float z, float x = 0, float y = 0)
    {
        var go = new GameObject("Test");
        go.transform.position = new Vector3(x, y, z);
        return go.transform;
    }

    // Fills a bolt's fields while its object is inactive, then enables it, as Instantiate does.
    static Lightning Bolt(Transform at, Action<Lightning> set)
    {
        at.gameObject.SetActive(false);
        // AddComponent on an active object calls OnEnable at once, so switching the object off
        // first lets OnEnable see the values set below.
        var bolt = at.gameObject.AddComponent<Lightning>();
        set(bolt);
        at.gameObject.SetActive(true);
        return bolt;
    }

    static Vector3[] Points(Lightning bolt)
    {
        var line = bolt.GetComponent<LineRenderer>();
        return Enumerable.Range(0, line.positionCount).Select(line.GetPosition).ToArray();
    }

    [Fact]
    public void DrawsOnceAlongLocalZToTheEndPoint()
    {
        var bolt = Bolt(At(3, 1, 2), b => { b.FrameRate = 0; b.EndPoint = At(11, 1, 2); b.SetColor = true; b.StartColor.g = 0; });
        var points = Points(bolt);
        // From (1, 2, 3) to (1, 2, 11) the points are local, so the line runs 0 to 8 along z in 12
        // points; point i sits at z = i × 8 / 11, for example 0.7273 for i = 1.
        Assert.Equal((12, Vector3.zero, new Vector3(0, 0, 8)), (points.Length, points[0], points[11]));
        for (int i = 1; i < 11; i++)
        {
            Assert.Equal(i * 8f / 11, points[i].z, 4);
            Assert.InRange(Math.Max(Math.Abs(points[i].x), Math.Abs(points[i].y)), 0, 10.01f);
        }
        var line = bolt.GetComponent<LineRenderer>();
        Assert.Equal((new Vector3(0, 0, 1), bolt.StartColor, bolt.EndColor), (bolt.transform.forward, line.startColor, line.endColor));
    }

    [Fact]
    public void AnimatesAtFrameRateUntilItIsZero()
    {
        var bolt = Bolt(At(0), b => b.EndPoint = At(8));
        var first = Points(bolt);
        // After 0.05 s the points must be unchanged and after 0.1 s in all they must differ;
        // FrameRate 0 must then freeze them.
        Engine.Step(0.05f);
        Assert.Equal(first, Points(bolt));
        Engine.Step(0.05f);
        var second = Points(bolt);
        Assert.NotEqual(first, second);
        bolt.FrameRate = 0;
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        Assert.Equal(second, Points(bolt));
    }

    [Fact]
    public void MakesAnEndPointAtTheOriginWhenNoneIsSet()
    {
        var bolt = Bolt(At(0, 3, 4), b => b.FrameRate = 0);
        Assert.Equal(("EndPoint", Vector3.zero), (bolt.EndPoint.gameObject.name, bolt.EndPoint.position));
        // From (3, 4, 0) to a made-up origin the offset is (-3, -4, 0) with length 5, giving
        // forward (-0.6, -0.8, 0) and a last point of (0, 0, 5).
        Assert.Equal((new Vector3(-0.6f, -0.8f, 0), new Vector3(0, 0, 5)), (bolt.transform.forward, Points(bolt)[^1]));
    }

    [Fact]
    public void TimerFadesThenSwitchesTheBoltAndItsMadeUpEndPointOff()
    {
        // With Duration 0.3 and steps of 0.1 the first step must leave the bolt dimmed but on, and
        // the third must reach alpha 0 and switch it off; with FadeOut off the bolt stays white
        // yet still switches off.
        Action<Lightning> timed = b => { b.FrameRate = 0; b.UseTimer = b.SetColor = true; b.Duration = 0.3f; };
        var bolt = Bolt(At(1), timed);
        var kept = Bolt(At(1), b => { timed(b); b.FadeOut = false; });
        Engine.Step(0.1f);
        Assert.True(bolt.StartColor.a < 1 && bolt.gameObject.activeSelf);
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        Assert.Equal((0f, 0f), (bolt.StartColor.a, bolt.EndColor.a));
        Assert.False(bolt.gameObject.activeSelf || bolt.EndPoint.gameObject.activeSelf || kept.gameObject.activeSelf);
        Assert.Equal(Color.white, kept.StartColor);
    }

    [Fact]
    public void GeneratorSpawnsOneBatchEachTimeSpawnIsSet()
    {
        var prefab = new GameObject("Prefab");
        prefab.SetActive(false);
        prefab.AddComponent<Lightning>().FrameRate = 0;
        var generator = At(-4).gameObject.AddComponent<LightningGenerator>();
        var end = At(4).gameObject;
        (generator.LightningPrefab, generator.EndPoint, generator.NumToSpawn) = (prefab.GetComponent<Lightning>(), end, 3);
        // Only the generator sits at z = -4, so this picks out its bolts from the shared scene.
        Lightning[] Spawned() => UnityEngine.Object.FindObjectsOfType<Lightning>().Where(b => b.transform.position.z == -4).ToArray();
        int EndPoints() => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "EndPoint");
        // The count is taken first, so the check below shows that spawned bolts with a set
        // EndPoint make no extra EndPoint objects.
        int made = EndPoints();
        Engine.Step(0.1f);
        Assert.All(Spawned(), b => Assert.Equal((end.transform, new Vector3(0, 0, 8)), (b.EndPoint, Points(b)[^1])));
        Assert.Equal(made, EndPoints());
        // Spawn must be cleared after a batch, so the next step adds none until it is set again.
        Assert.Equal((3, false), (Spawned().Length, generator.Spawn));
        Engine.Step(0.1f);
        Assert.Equal(3, Spawned().Length);
        generator.Spawn = true;
        Engine.Step(0.1f);
        Assert.Equal(6, Spawned().Length);
    }
}
