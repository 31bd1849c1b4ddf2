/*
 * The tests drive three scripts through the stub engine. The first checks FastAction's rules for
 * adding, removing and calling; it needs no engine. The second runs MeshCombiner for one frame.
 * The third times Door's slides. The second and third start from Game.Launch.
 */
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>Jobs 16, 17 and 18: the scripts that a scene author or another script calls.</summary>
public class EngineScriptTests
{
    [Fact]
    public void FastActionKeepsOrderRefusesDuplicatesRemovesAndCallsWithArguments()
    {
        var calls = new List<string>();
        var plain = new FastAction();
        System.Action first = () => calls.Add("first"), second = () => calls.Add("second");
        plain.Add(first);
        plain.Add(second);
        // Adding the same delegate again is ignored, so "first" runs only once.
        plain.Add(first);
        plain.Call();
        Assert.Equal(new[] { "first", "second" }, calls);

        calls.Clear();
        plain.Remove(first);
        // This lambda is a new delegate that was never added, so removing it changes nothing.
        plain.Remove(() => calls.Add("never added"));
        plain.Call();
        Assert.Equal(new[] { "second" }, calls);

        calls.Clear();
        var three = new FastAction<int, string, bool>();
        three.Add((a, b, c) => calls.Add("one " + a + b + c));
        three.Add((a, b, c) => calls.Add("two " + a + b + c));
        three.Call(1, "x", true);
        Assert.Equal(new[] { "one 1xTrue", "two 1xTrue" }, calls);
    }

    [Fact]
    public void MeshCombinerMergesChildMeshesAndHidesChildren()
    {
        Game.Launch();

        var parent = new GameObject("Combined", typeof(MeshFilter), typeof(MeshRenderer));
        parent.GetComponent<MeshFilter>().sharedMesh = new Mesh();
        parent.transform.position = new Vector3(100, 0, 0);
        GameObject[] children = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            children[i] = new GameObject("Part" + i, typeof(MeshFilter));
            children[i].transform.SetParent(parent.transform);
            children[i].transform.localPosition = new Vector3(0, 0, 10 * (i + 1));
            children[i].GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up } };
        }
        parent.AddComponent<MeshCombiner>();

        // The expected vertices are in the parent's own space. Part0 sits at local (0,0,10), and
        // its vertex up becomes (0,1,10); the parent's x of 100 does not appear.
        Engine.Frame();

        Assert.Equal(new[] { new Vector3(0, 0, 10), new Vector3(0, 1, 10), new Vector3(0, 0, 20), new Vector3(0, 1, 20) },
            parent.GetComponent<MeshFilter>().mesh.vertices);
        Assert.True(parent.activeSelf);
        Assert.False(children[0].activeSelf);
        Assert.False(children[1].activeSelf);
    }

    [Fact]
    public void DoorClosesAndOpensInTurnUntilKilled()
    {
        Game.Launch();
        var door = new GameObject("Door", typeof(Door)).GetComponent<Door>();
        door.startPositionX = 0;
        door.endPositionX = 4;
        door.transform.localPosition = new Vector3(2, 0, 0);
        door.StartAnimation(0.5f);

        // close after 0.5 s, open 0.5 s later, close 1.5 s after that, each slide 0.25 s long
        float[] at = { 0.4f, 0.8f, 1.0f, 1.6f, 3.0f, 3.4f, 4.1f };
        float[] x = { 2, 0, 0, 4, 4, 0, 4 };
        float now = 0;
        for (int i = 0; i < at.Length; i++)
        {
            // Running only the gap since the last check puts every assertion at its absolute time.
            Engine.Run(at[i] - now);
            now = at[i];
            Assert.Equal(x[i], door.transform.localPosition.x, 2);
        }

        // No slide happens in the 3 s after the kill, so the tweens on trans drive the whole
        // cycle.
        door.trans.DOKill();
        Engine.Run(3);
        Assert.Equal(4, door.transform.localPosition.x, 2);
    }
}
