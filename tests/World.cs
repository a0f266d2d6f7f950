// The in-process tests' shared world: the shipped data loaded once (a second load would append
// duplicates), a camera, a sound controller and a player on two straight segments.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class World
{
    public static readonly List<TubeArea> Areas;
    public static readonly PathSegment First, Second;
    public static readonly PlayerController Player;
    public static readonly SoundController Sound;

    static World()
    {
        // The data path is pointed at a new temporary folder before any data is loaded.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-data").FullName;
        DataDictionary.Shared().loadData();
        Areas = DataDictionary.Shared().getAreas();

        var camera = new GameObject("Camera");
        camera.AddComponent<Camera>();
        // The camera follower is added but disabled.
        camera.AddComponent<CamFollow>().enabled = false;

        Sound = new GameObject("Sound").AddComponent<SoundController>();
        Sound.EffectSource = Sound.gameObject.AddComponent<AudioSource>();
        Sound.MenuMusic = Sound.gameObject.AddComponent<AudioSource>();
        Sound.GameMusic = Sound.gameObject.AddComponent<AudioSource>();
        Sound.EndMusic = Sound.gameObject.AddComponent<AudioSource>();
        Sound.SE_CarHorn = new AudioClip();
        Sound.SE_SelfDestruct = new AudioClip();

        var manager = Paths();
        // Two chained segments: the player is placed on First, and TubeObject tests cross into
        // Second.
        First = manager.generatePathSegment(null, 0);
        Second = manager.generatePathSegment(First, 1);

        Player = new GameObject("Player").AddComponent<PlayerController>();
        // Disabled so frames do not move the player until a test enables it.
        Player.enabled = false;
        Player.MiddleTubeObject = Player.gameObject.AddComponent<TubeObject>();
        Player.LeftTubeObject = new GameObject("Left").AddComponent<TubeObject>();
        Player.RightTubeObject = new GameObject("Right").AddComponent<TubeObject>();
        Reset();
    }

    public static PathManager Paths()
    {
        var manager = new PathManager();
        // Two curves start at the origin with the same start handle and differ in end point and
        // end handle.
        manager.curves.Add(Curve(new Vector3(40, 20, 100), new Vector3(0, 0, 40)));
        manager.curves.Add(Curve(new Vector3(100, 40, 100), new Vector3(60, 0, 0)));
        manager.setAreas(Areas);
        manager.Reset();
        return manager;
    }

    static BezierCurve Curve(Vector3 end, Vector3 endHandle)
    {
        var curve = new GameObject("Curve").AddComponent<BezierCurve>();
        curve.points.AddRange(new[] { Vector3.zero, end });
        curve.handles.AddRange(new[] { new Vector3(0, 0, 40), endHandle });
        return curve;
    }

    // The player with car_0, 10 units into the first segment, standing still.
    public static void Reset()
    {
        Player.enabled = false;
        // Held keys are cleared and the car reset before the player is placed 10 into First at
        // angle 0. updateTubeObjects then places the left and right tube objects from the middle
        // one.
        Engine.SetHeldKeys(new KeyCode[0]);
        Player.reset("car_0");
        Player.MiddleTubeObject.Path = First;
        Player.MiddleTubeObject.PathPos = 10;
        Player.MiddleTubeObject.Angle = 0;
        Player.updateTubeObjects();
    }

    public static void Frames(float seconds)
    {
        // Runs 60 frames per second, rounded: 0.5 gives 30 frames and 9 gives 540.
        for (int i = 0; i < (int)System.Math.Round(seconds * 60); i++) Engine.RunFrame();
    }

    public static T Placed<T>(float pathPos) where T : MonoBehaviour, new()
    {
        var go = new GameObject(typeof(T).Name);
        var tube = go.AddComponent<TubeObject>();
        var placed = go.AddComponent<T>();
        // The path position is set before the path, so the object is placed on First at pathPos
        // when its path is assigned.
        tube.PathPos = pathPos;
        tube.Path = First;
        return placed;
    }
}
