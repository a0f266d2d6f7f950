// The helper components and the traffic, on objects that carry them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each fact, so every test starts from a freshly
    /// reset World.
    /// </summary>
    public HelperTests() { World.Reset(); }

    /// <summary>
    /// Subclass only to expose the inherited material member, so the last test can read the shader
    /// values Vortex wrote.
    /// </summary>
    class VortexProbe : Vortex { public Material Material { get { return material; } } }

    [Fact]
    public void TweensReachTheirTargetsAndCallBackOnce()
    {
        // Each of the five executed tweens adds one to calls on completion, so the count of 5
        // checked later shows that every callback fired exactly once.
        int calls = 0;
        var go = new GameObject();
        go.AddComponent<MoveTo>().execute(new Vector3(10, 0, 0), 0.5f, () => calls++);
        go.AddComponent<ScaleTo>().execute(new Vector3(2, 2, 2), 0.5f, () => calls++);
        go.AddComponent<RotateTo>().execute(Vector3.right, 0.5f, () => calls++);
        var turner = new GameObject();
        // Starts at a local yaw of 10 and is sent to 350; the short way is 20 degrees backwards
        // through 0, not 340 degrees forwards.
        turner.transform.localEulerAngles = new Vector3(0, 10, 0);
        turner.AddComponent<RotateTo>().executeLocal(new Vector3(0, 350, 0), 0.5f, () => calls++);
        var label = new GameObject().AddComponent<TextMesh>();
        label.gameObject.AddComponent<SpriteFadeOut>().execute(0.5f, () => calls++);
        // Tweens that sit on an object before execute wait for it.
        var waiting = new GameObject().AddComponent<TextMesh>();
        waiting.gameObject.AddComponent<ScaleTo>();
        waiting.gameObject.AddComponent<SpriteFadeOut>();

        // Half of the 0.5 second duration: on the short route the yaw is about 10 - 20 * 0.5 = 0.
        // On the long route it would be near 180.
        World.Frames(0.25f);
        // eulerAngles wraps into 0..360, so a yaw of about 0 can read as just under 360.
        Assert.True(turner.transform.localEulerAngles.y < 1 || turner.transform.localEulerAngles.y > 359);
        // With the earlier 0.25 this makes one second in all, twice each tween's duration, so
        // every tween has finished.
        World.Frames(0.75f);
        Assert.Equal(5, calls);
        Assert.Equal(new Vector3(10, 0, 0), go.transform.position);
        Assert.Equal(new Vector3(2, 2, 2), go.transform.localScale);
        Assert.Equal(Vector3.right, go.transform.forward);
        // Compared to two decimal places, which allows for rounding in the quaternion round trip.
        Assert.Equal(350, turner.transform.localEulerAngles.y, 2);
        Assert.Equal(0, label.color.a);
        // The expected null relies on finished tweens removing themselves and on GetComponent
        // skipping destroyed components.
        Assert.Null(go.GetComponent<MoveTo>());
        Assert.Null(go.GetComponent<RotateTo>());
        Assert.Equal((Vector3.one, 1f), (waiting.transform.localScale, waiting.color.a));
        foreach (var o in new[] { go, turner, label.gameObject, waiting.gameObject }) Object.Destroy(o);
    }

    [Fact]
    public void AreaLooksFadeInAndOut()
    {
        var area = new GameObject();
        var scenery = new GameObject();
        // Set after parenting, yet half a second after activation the scale is expected to be
        // between 0.05 and 0.2 and zero after leaving, so the area's fade overrides this value.
        scenery.transform.parent = area.transform;
        scenery.transform.localScale = new Vector3(2, 2, 2);
        var stars = scenery.AddComponent<ParticleSystem>();
        var emission = stars.emission;
        // A rate of 10 that is expected to sit between 0.25 and 1 half a second in, so the
        // emission is faded in as well.
        emission.rateOverTime = new ParticleSystem.MinMaxCurve { constant = 10 };
        var areaObject = area.AddComponent<AreaObject>();
        areaObject.scaleObjects = new System.Collections.Generic.List<GameObject> { scenery };
        areaObject.particleObjects = new System.Collections.Generic.List<ParticleSystem> { stars };
        // Starts inactive, so the check after setActiveArea(6) shows that the manager switches it
        // on.
        area.SetActive(false);

        var tube = new GameObject();
        var milky = tube.AddComponent<MilkyTube>();
        milky.MilkyTubeMaterial = new Material();
        var rainbow = tube.AddComponent<RainBowTube>();
        rainbow.mat = new Material();
        var manager = tube.AddComponent<AreaManager>();
        var other = new GameObject();
        other.AddComponent<AreaObject>().scaleObjects = new System.Collections.Generic.List<GameObject>();
        other.GetComponent<AreaObject>().particleObjects = new System.Collections.Generic.List<ParticleSystem>();
        // Eleven entries cover indices 0 to 10, which setActiveArea receives below; only slot 6
        // holds the area under test.
        manager.areaObjects = Enumerable.Repeat(other, 11).ToList();
        manager.areaObjects[6] = area;
        manager.MilkyTubeController = milky;
        manager.RainBowTube = rainbow;
        // A short run first, so the new components start before the area changes.
        World.Frames(0.1f);

        manager.setActiveArea(6);
        // With a one-second countdown, PulsPos stays 0 at 0.5 seconds and lies between 1 and 10 by
        // 1.5 seconds.
        rainbow.setCountDown(1);
        World.Frames(0.5f);
        Assert.True(area.activeSelf);
        Assert.InRange(scenery.transform.localScale.x, 0.05f, 0.2f);
        Assert.InRange(stars.emission.rateOverTime.constant, 0.25f, 1);
        Assert.InRange(milky.MilkyTubeMaterial.GetFloat("_Opacity"), 0.02f, 0.1f);
        Assert.Equal(0, rainbow.mat.GetFloat("PulsPos"));
        World.Frames(1);
        Assert.InRange(rainbow.mat.GetFloat("PulsPos"), 1, 10);

        // Leaving area 6 for 7: after 4.1 seconds the area is expected to be off, with its scenery
        // scale and tube opacity back to zero.
        manager.setActiveArea(7);
        World.Frames(4.1f);
        Assert.False(area.activeSelf);
        Assert.Equal(Vector3.zero, scenery.transform.localScale);
        Assert.Equal(0, milky.MilkyTubeMaterial.GetFloat("_Opacity"));
        // Two switches back to back, after which PulsPos is expected to read 0 again.
        manager.setActiveArea(9);
        manager.setActiveArea(10);
        World.Frames(3.5f);
        Assert.Equal(0, rainbow.mat.GetFloat("PulsPos"));
        foreach (var o in new[] { tube, area, other }) Object.Destroy(o);
    }

    [Fact]
    public void ObjectsOnTheTubeFollowTheirRules()
    {
        // The cloner's angle is expected to copy this 0.25, to three decimals.
        World.Player.MiddleTubeObject.Angle = 0.25f;
        var cloner = World.Placed<AngleCloner>(30);
        var mover = World.Placed<Mover>(30);
        var cone = World.Placed<TrafficCone>(30);
        var sign = World.Placed<Adsign>(30);
        sign.quad = new GameObject();
        var wanderer = new GameObject().AddComponent<RandomMovement>();
        float lowest = 9, highest = 0, nearest = 99, farthest = 0;
        // 240 frames of 1/60 second make 4 seconds, which gives the mover's expected values of 30
        // + 0.4 * 4 = 31.6 and 0.3 * 4 = 1.2.
        for (int i = 0; i < 240; i++)
        {
            World.Frames(1 / 60f);
            // Track the lowest and highest point of the sign's quad and the cone's path range over
            // the whole run.
            lowest = Mathf.Min(lowest, sign.quad.transform.localPosition.y);
            highest = Mathf.Max(highest, sign.quad.transform.localPosition.y);
            float pos = cone.GetComponent<TubeObject>().PathPos;
            nearest = Mathf.Min(nearest, pos);
            farthest = Mathf.Max(farthest, pos);
            // Checked every frame: the wanderer never drifts more than 0.18 from its local origin.
            Assert.InRange(wanderer.transform.localPosition.magnitude, 0, 0.18f);
        }
        Assert.Equal(0.25f, cloner.GetComponent<TubeObject>().Angle, 3);
        Assert.Equal((30 + 0.4f * 4, 0.3f * 4), (mover.GetComponent<TubeObject>().PathPos, mover.GetComponent<TubeObject>().Angle), new Tolerance());
        // The cone is expected to travel from near 30 to more than 34.5 and never past 35.
        Assert.True(nearest < 30.5f && farthest > 34.5f && farthest <= 35);
        Assert.True(lowest < 1.5f && highest > 3.5f);
        foreach (var o in new MonoBehaviour[] { cloner, mover, cone, sign, wanderer }) Object.Destroy(o.gameObject);
    }

    /// <summary>
    /// Path position must match within 0.05 and angle within 0.01. GetHashCode returns the same
    /// value for every pair, so each comparison falls through to Equals.
    /// </summary>
    class Tolerance : System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) { return System.Math.Abs(a.Item1 - b.Item1) < 0.05f && System.Math.Abs(a.Item2 - b.Item2) < 0.01f; }
        public int GetHashCode((float, float) a) { return 0; }
    }

    [Fact]
    public void TrafficHonksWhenPassedAndCrashesOnABarrierAndThePoliceChases()
    {
        var crash = new GameObject("Crash");
        crash.AddComponent<ParticleSystem>();
        // Becomes the template the car clones when it crashes. The check below looks for the clone
        // by its "(Clone)" name.
        Engine.MakePrefab(crash);
        var car = World.Placed<AICar>(20);
        car.crashPartSystem = crash;
        car.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.2f, 0.6f);
        var barrier = World.Placed<Barrier>(40);
        // updateTransform has to run after the offset is changed so that the new offset takes
        // effect.
        barrier.GetComponent<TubeObject>().normalOffset = 0;
        barrier.GetComponent<TubeObject>().updateTransform();
        barrier.gameObject.AddComponent<MeshFilter>();
        barrier.gameObject.AddComponent<MeshCollider>();
        barrier.quad = new GameObject();
        barrier.setPattern(1, 0);
        barrier.generate();
        var ribbon = barrier.GetComponent<MeshFilter>().mesh;
        // The cross product of two triangle edges, which is the triangle's normal scaled by twice
        // its area.
        Vector3 Face(int t) => Vector3.Cross(ribbon.vertices[ribbon.triangles[t + 1]] - ribbon.vertices[ribbon.triangles[t]], ribbon.vertices[ribbon.triangles[t + 2]] - ribbon.vertices[ribbon.triangles[t]]);
        // Triangles come in pairs of six indices. A positive dot product means both halves of each
        // pair face the same way.
        for (int t = 0; t < ribbon.triangles.Length; t += 6) Assert.True(Vector3.Dot(Face(t), Face(t + 3)) > 0);
        // Zeroed so that the volume of 1 checked after the pass can only come from the honk.
        World.Sound.EffectSource.volume = 0;

        World.Frames(0.1f);
        // Putting the player one unit ahead of the car counts as passing it.
        World.Player.MiddleTubeObject.PathPos = car.GetComponent<TubeObject>().PathPos + 1;
        World.Frames(0.1f);
        Assert.Equal(1, World.Sound.EffectSource.volume);
        Assert.InRange(World.Sound.EffectSource.pitch, 0.7f, 1.3f);
        World.Frames(2.5f);
        // The comparison with null is true because the car's object has been destroyed, not
        // because the reference is null.
        Assert.True(car == null);
        Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), p => p.gameObject.name == "Crash(Clone)");

        // The police car starts 11 units behind the player.
        var police = World.Placed<Police>(World.Player.MiddleTubeObject.PathPos - 11);
        police.Container = new GameObject();
        police.gameObject.AddComponent<AudioSource>();
        police.gameObject.AddComponent<BoxCollider>();
        // One frame lets the police car start before its starting position is recorded.
        World.Frames(1 / 60f);
        float start = police.GetComponent<TubeObject>().PathPos;
        World.Frames(1);
        Assert.True(police.Container.activeSelf && police.GetComponent<BoxCollider>().enabled);
        // In one second the police car must cover the player's base speed plus between 1.5 and 5.5
        // units, so it gains on the player.
        Assert.InRange(police.GetComponent<TubeObject>().PathPos - start, World.Player.getBaseSpeed() + 1.5f, World.Player.getBaseSpeed() + 5.5f);
        Object.Destroy(police.gameObject);
        Object.Destroy(barrier.gameObject);
    }

    [Fact]
    public void LifeBarShowsTheLivesAndTheRechargeAndVortexSetsItsDistortion()
    {
        var bar = new GameObject();
        bar.AddComponent<RectTransform>();
        var lifeBar = bar.AddComponent<LifeBar>();
        lifeBar.LifeBarTexture = new Texture2D(4, 4);
        lifeBar.ColorList = Enumerable.Repeat(Color.white, 5).ToList();
        lifeBar.playerController = World.Player;
        lifeBar.LifeRechargeInner = new GameObject().AddComponent<Image>();
        // With two lives, the first two of the five icons are expected at 0.8 alpha and the other
        // three at 0.1.
        World.Player.Lifes = 2;
        // A recharge of 0.5 is expected to show directly as the inner image's vertical scale, at
        // full alpha.
        World.Player.HealthRecharge = 0.5f;
        World.Player.speedMultiplyer = 1.2f;
        var view = new GameObject();
        view.AddComponent<Camera>();
        var vortex = view.AddComponent<VortexProbe>();
        // Given in degrees; the shader value checked below is the same angle in radians, 90 * PI /
        // 180 = PI / 2.
        vortex.angle = 90;
        // Two frames, so that the bar builds its icons and the vortex writes its material.
        World.Frames(2 / 60f);
        var icons = Enumerable.Range(0, bar.transform.childCount).Select(i => bar.transform.GetChild(i).GetComponent<Image>()).ToList();
        Assert.Equal(new[] { 0.8f, 0.8f, 0.1f, 0.1f, 0.1f }, icons.Select(icon => icon.color.a));
        Assert.Equal((0.5f, 1f), (lifeBar.LifeRechargeInner.rectTransform.localScale.y, lifeBar.LifeRechargeInner.color.a));
        Assert.Equal(Mathf.PI / 2, vortex.Material.GetFloat("_Angle"), 4);
        Assert.Equal(0.4f, vortex.Material.GetFloat("_RadiusX"));
        Object.Destroy(bar);
        Object.Destroy(view);
    }
}
