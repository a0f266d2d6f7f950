// The rules the jobs rest on: the data, the save file, the path and the player.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests share World's static player, segments and held keys. The constructor resets them before
/// each test, and Start turns off parallel runs for the assembly.
/// </summary>
public class RulesTests
{
    public RulesTests() { World.Reset(); }

    [Fact]
    public void AreasReadTheirSegmentCodesAndLieBackToBack()
    {
        // Shared returns the dictionary whose data World's static constructor already loaded.
        var data = DataDictionary.Shared();
        Assert.Equal(11, World.Areas.Count);
        Assert.Equal(new List<int> { 0, 0 }, World.Areas[2].segmentTypes);
        Assert.Equal(new[] { new Vector2(1, 2), new Vector2(2, 2) }, World.Areas[2].segmentPart);
        Assert.Equal(new List<int> { -1, 1 }, World.Areas[3].segmentTypes);
        Assert.Equal(new Vector2(1, 1), World.Areas[3].segmentPart[1]);
        // Areas lie back to back: area 2 spans segment indexes 4 to 6, and the last area spans 20
        // to 24.
        Assert.Equal((4, 6), (World.Areas[2].segmentIndexStart, World.Areas[2].segmentIndexEnd));
        Assert.Equal((20, 24), (World.Areas[10].segmentIndexStart, World.Areas[10].segmentIndexEnd));
        // Segment indexes 1 and 2 fall in areas 0 and 1. The out-of-range indexes -1 and 99 both
        // give the last area, 10.
        Assert.Equal(new[] { 0, 1, 10, 10 }, new[] { 1, 2, -1, 99 }.Select(data.getAreaIndexForSegmentIndex));
        Assert.Equal(new[] { 1.25f, 0, 0 }, new[] { 500f, 400f, 99999f }.Select(data.getAreaForDistance));
        Assert.Equal(1.5f, data.getDifficultyForSegmentIndex(3));
        Assert.Equal(800, data.getDistanceOfArea(2));
    }

    [Fact]
    public void PatternsTakeTheirSubpatternsAndTheLargestOffsetAsLength()
    {
        // Area 7's sets, read from the shipped data.
        var sets = DataDictionary.Shared().getObjectSetsForAreaIndex(7);
        var combined = sets.Single(set => set.name == "spiralandsigns");
        Assert.Equal(4, combined.objects.Count);
        // A set built from subpatterns holds all four of their objects. Its length is 12, taken
        // from the largest object offset.
        Assert.Equal(12, combined.length);
        Assert.Equal(new List<int> { 0 }, combined.forceCoolDowns);
        Assert.Equal(0.5f, sets.Single(set => set.name == "police").segmentLimit);
        // A set with no limit in the data gets 0.
        Assert.Equal(0, sets[0].segmentLimit);

        // The second object of area 0's "adsigns" set, checked for its type code, offset, angle
        // and parameter.
        var sign = DataDictionary.Shared().getObjectSetsForAreaIndex(0).Single(set => set.name == "adsigns").objects[1];
        Assert.Equal(("s", 6f, 1 / 3f), (sign.type, sign.offset, sign.angle));
        Assert.Equal(new List<float> { 0.5f }, sign.parameter);

        Assert.Equal(2, DataDictionary.Shared().getCarDefine("car_3").startLife);
        // An unknown car id falls back to car_0's definition.
        Assert.Equal("car_0", DataDictionary.Shared().getCarDefine("car_99").nameID);
    }

    /// <summary>
    /// Clears the private static _instance by reflection. Without this, GetInstance would return
    /// the manager cached by an earlier test, still reading the earlier folder.
    /// </summary>
    static SaveDataManager FreshSave(string folder)
    {
        Application.persistentDataPath = folder;
        typeof(SaveDataManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return SaveDataManager.GetInstance();
    }

    [Fact]
    public void TopTenKeepsTheBestScoresHighestFirst()
    {
        var save = FreshSave(Directory.CreateTempSubdirectory().FullName);
        // An empty save still returns one entry, with score 0 and no name.
        var empty = save.GetTopScores(1).Single();
        Assert.Equal((0, null), (empty.Score, empty.Name));
        Assert.Equal(0, save.GetTopDistance());

        // Ten scores inserted out of order come back highest first. Each distance is score / 10,
        // so the top distance is 10, from score 100.
        foreach (int score in new[] { 30, 100, 10, 60, 20, 90, 50, 80, 40, 70 }) save.InsertScore(score, score / 10, "p", 1);
        Assert.Equal(new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }, save.GetTopScores(20).Select(s => s.Score));
        Assert.Equal(10, save.GetTopDistance());

        // 55 enters between 60 and 50 and pushes out 10. The following 20, equal to the tenth
        // score, leaves the list unchanged.
        save.InsertScore(55, 5, "p", 1);
        save.InsertScore(20, 2, "p", 1);
        Assert.Equal(new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, save.GetTopScores(20).Select(s => s.Score));
        // Asking for fewer entries than are kept returns only that many.
        Assert.Equal(new[] { 100, 90 }, save.GetTopScores(2).Select(s => s.Score));
    }

    [Fact]
    public void SaveFileRoundTripsAndRefusesAForeignType()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        var save = FreshSave(folder);
        save.LoadDataFromDisk();
        Assert.True(File.Exists(Path.Combine(folder, save.SaveFileName)));
        save.setMuted(true);
        save.SetSelectedCar("car_2");
        save.UnlockCar("car_3");
        save.InsertScore(42, 7, "p", 3);
        save.setTopArea(4);
        save.setTutorialShowed(true);

        save = FreshSave(folder);
        // A new manager that has not yet loaded reports top area 1, not the saved 4.
        Assert.Equal(1, save.GetTopArea());
        save.LoadDataFromDisk();
        // car_0 counts as unlocked although only car_3 was unlocked explicitly.
        Assert.True(save.isMuted() && save.TutorialShowed() && save.IsCarUnlocked("car_3") && save.IsCarUnlocked("car_0"));
        Assert.False(save.IsCarUnlocked("car_4"));
        Assert.Equal(("car_2", 4, 42, 7), (save.GetSelectedCar(), save.GetTopArea(), save.GetTopScores(1)[0].Score, (int)save.GetTopDistance()));

        using (var file = File.Create(Path.Combine(folder, save.SaveFileName))) new BinaryFormatter().Serialize(file, new JobTests.Intruder());
        save = FreshSave(folder);
        // A file holding a foreign type makes loading throw. The selected car stays at its
        // default, car_0.
        Assert.Throws<SerializationException>(() => save.LoadDataFromDisk());
        Assert.Equal("car_0", save.GetSelectedCar());
    }

    [Fact]
    public void SegmentsChainWithoutAGapAndCarryTheirFrame()
    {
        // Each call to Paths builds a new manager on World's two curves, so these segments are
        // separate from World.First and World.Second.
        var manager = World.Paths();
        PathSegment previous = null;
        for (int index = 0; index < 8; index++)
        {
            var segment = manager.generatePathSegment(previous, index);
            Assert.InRange(segment.length, 190, 201);
            float middle = segment.startPathPos + segment.length / 2;
            Vector3 normal = segment.getNormalForAngle(middle, 0.1f);
            // The normal is perpendicular to the direction. An angle 0.5 larger gives the opposite
            // normal.
            Assert.InRange(Vector3.Dot(normal, segment.getDirForAngle(middle, 0.1f)), -0.001f, 0.001f);
            Assert.InRange(Vector3.Distance(normal, -segment.getNormalForAngle(middle, 0.6f)), 0, 0.001f);
            if (previous != null)
            {
                // Each segment starts where the previous one ends: same path position, same world
                // position, same up vector, and linked from it. Points just either side of the
                // seam lie within 0.1 of each other.
                Assert.Equal(previous.endPathPos, segment.startPathPos);
                Assert.Equal(previous.position + previous.lastPoint, segment.position);
                Assert.Equal(previous.endUp, segment.startUp);
                Assert.Same(segment, previous._nextSegment);
                Assert.InRange(Vector3.Distance(previous.getWorldPositionForPathPos(previous.endPathPos - 0.01f), segment.getWorldPositionForPathPos(segment.startPathPos + 0.01f)), 0, 0.1f);
            }
            previous = segment;
        }

        // The first segment holds only "d" objects, while the second holds other types as well.
        Assert.All(World.First.objects, item => Assert.Equal("d", item.type));
        Assert.Contains(World.Second.objects, item => item.type != "d");
    }

    [Fact]
    public void TubeObjectPassesIntoTheNextSegmentAndBack()
    {
        var tube = new GameObject().AddComponent<TubeObject>();
        tube.Path = World.First;
        // Setting a path position past First's end moves the object onto Second. Its position is
        // that path point plus its normal. A position before Second's start moves it back onto
        // First.
        tube.PathPos = World.First.endPathPos + 1;
        Assert.Same(World.Second, tube.Path);
        Assert.Equal(World.Second.getWorldPositionForPathPos(tube.PathPos) + tube.normal, tube.transform.position);
        tube.PathPos = World.Second.startPathPos - 1;
        Assert.Same(World.First, tube.Path);
        Object.Destroy(tube.gameObject);
    }

    [Fact]
    public void ObjectSetsWaitOutTheirCoolDownsAndTheForcedOnes()
    {
        // The first set, once picked, cools down for 100 and forces a cooldown on the set at index
        // 1. After it is picked, the next call with a larger second argument gets nothing.
        // ResetCoolDowns clears both cooldowns.
        var first = new ObjectSet { occurrence = 1, cooldown = 100, forceCoolDowns = { 1 } };
        var second = new ObjectSet { occurrence = 1, cooldown = 10, length = 50, segmentLimit = 0.5f };
        var manager = new PathManager();
        manager.setAreas(new List<TubeArea> { new TubeArea { objectSets = { first, second } } });

        Assert.Same(first, manager.getObjectForDifficulty(0, 10, 0, 1));
        Assert.Null(manager.getObjectForDifficulty(0, 1000, 50, 1));
        Assert.Same(first, manager.getObjectForDifficulty(0, 1000, 100, 0.2f));
        manager.ResetCoolDowns();
        Assert.NotNull(manager.getObjectForDifficulty(0, 1000, 0, 1));
    }

    [Fact]
    public void HitsCostALifeOnceAndNearMissesGivePoints()
    {
        var player = World.Player;
        Collider obstacle = new GameObject().AddComponent<BoxCollider>(), brushed = new GameObject().AddComponent<BoxCollider>(), grazed = new GameObject().AddComponent<BoxCollider>();
        var own = new GameObject();
        own.transform.parent = player.LeftTubeObject.transform;

        // Hitting the same obstacle twice costs one life. A collider whose object is a child of
        // the player's own left tube object costs none.
        player.HitObject(null, obstacle);
        player.HitObject(null, obstacle);
        player.HitObject(null, own.AddComponent<BoxCollider>());
        Assert.Equal(2, player.Lifes);

        // A brush that exits without a hit gives 10 points. A brush followed by a hit costs a life
        // and gives nothing, so the totals are one life and 10 points.
        player.BrushObject(0, brushed);
        player.BrushObjectExit(0, brushed);
        player.BrushObject(1, grazed);
        player.HitObject(null, grazed);
        player.BrushObjectExit(1, grazed);
        Assert.Equal((1, 10f), (player.Lifes, player.CurrentBonusPoints));
        // The colliders are destroyed so they cannot touch the shared player in later tests.
        foreach (var go in new[] { obstacle.gameObject, brushed.gameObject, grazed.gameObject, own }) Object.Destroy(go);
    }

    [Fact]
    public void FastDrivingRechargesALostLife()
    {
        var player = World.Player;
        // After one hit, nine seconds of holding up still leave 2 lives, with the recharge between
        // 0.7 and 1. Three more seconds restore the third life.
        player.HitObject(null, new GameObject().AddComponent<BoxCollider>());
        player.enabled = true;
        Engine.SetHeldKeys(new[] { KeyCode.UpArrow });
        World.Frames(9);
        Assert.Equal(2, player.Lifes);
        Assert.InRange(player.HealthRecharge, 0.7f, 1);
        World.Frames(3);
        Assert.Equal(3, player.Lifes);
        Assert.True(player.speedMultiplyer > 1.4f && player._fastBonusPoints > 20);
        Engine.SetHeldKeys(new KeyCode[0]);
        World.Frames(1);
        // One second after the key is released the multiplier is back to 1. From then on the fast
        // bonus stops growing.
        float points = player._fastBonusPoints;
        World.Frames(1);
        Assert.Equal((1f, points), (player.speedMultiplyer, player._fastBonusPoints));
        World.Reset();
    }

    [Fact]
    public void FreezeStopsTheCarAtItsPositionUntilReleased()
    {
        var car = World.Player.MiddleTubeObject;
        // The car starts at path position 10 from Reset. After one frame-second it sits exactly at
        // the freeze point 15. Half a second after release it is near 25.
        World.Player.TriggerFreeze(15);
        World.Player.enabled = true;
        World.Frames(1);
        Assert.Equal(15, car.PathPos);
        World.Player.ReleaseFreeze();
        World.Frames(0.5f);
        Assert.InRange(car.PathPos, 24, 26);
        World.Reset();
    }

    [Fact]
    public void RightSteersAndDownSplitsTheCarAndSlowsIt()
    {
        var player = World.Player;
        player.enabled = true;
        // Half a second of right gives a negative angle and a wheel close to full.
        Engine.SetHeldKeys(new[] { KeyCode.RightArrow });
        World.Frames(0.5f);
        Assert.True(player.MiddleTubeObject.Angle < -0.05f && player.sterringWheel > 0.9f);
        // Holding down spreads the side cars about 0.12 to 0.125 either side of the middle one. It
        // also drops the multiplier to between 0.5 and 0.6, with the slow speed at half the base
        // speed.
        Engine.SetHeldKeys(new[] { KeyCode.DownArrow });
        World.Frames(1);
        float angle = player.MiddleTubeObject.Angle;
        Assert.InRange(player.LeftTubeObject.Angle - angle, 0.12f, 0.125f);
        Assert.InRange(angle - player.RightTubeObject.Angle, 0.12f, 0.125f);
        Assert.Equal(player.getBaseSpeed() / 2, player.getSlowSpeed());
        Assert.InRange(player.speedMultiplyer, 0.5f, 0.6f);
        World.Reset();
    }
}
