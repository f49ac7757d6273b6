using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new process would, through the example: a freshly loaded
/// scene, fresh preferences, an unpaid store, a seeded Random and a data folder of its own. With
/// this seed the track after the start is River, Grass, Road, Railway, Railway, River, River,
/// Railway.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        UnityEngine.Random.InitState(15);
        Application.persistentDataPath = dataPath;
        Program.Start();
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    protected static Game_Manager Game => Game_Manager.instance;
    protected static PlayerController Player => Game.currentCharacter;
    protected static Vector3 At => Player.myTransform.position;

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    /// <summary>
    /// A hop, and the frames it takes to land.
    /// </summary>
    protected static void Hop(string command)
    {
        Do(command, "wait 16");
    }

    protected static void AssertAt(float x, float z)
    {
        Assert.Equal(x, At.x, 3);
        Assert.Equal(z, At.z, 3);
    }

    /// <summary>
    /// Frames until the condition holds, a minute at the most.
    /// </summary>
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 1800 && !condition(); i++)
        {
            Engine.Frame();
        }
        Assert.True(condition());
    }

    /// <summary>
    /// The first segment of that kind along the track.
    /// </summary>
    protected static Segment Track(string name)
    {
        for (Segment s = UnityEngine.Object.FindObjectOfType<Segment>(); s; s = s.nextSegment)
        {
            if (s.name == name + "(Clone)")
            {
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// A prop of the segment's lanes once one is under way.
    /// </summary>
    protected static SegmentProp Moving(Segment segment)
    {
        Until(() => segment.propsObjects.Any(p => p.gameObject.activeSelf));
        return segment.propsObjects.First(p => p.gameObject.activeSelf);
    }

    /// <summary>
    /// A copy of a prop of the grass prefab (0: tree, 1: brain), placed on the track.
    /// </summary>
    protected static SegmentProp Place(int prop, float x, float z)
    {
        SegmentProp original = Segment_Controller.instance.segments[0].prop[prop];
        return UnityEngine.Object.Instantiate(original, new Vector3(x, 0, z), Quaternion.identity);
    }
}
