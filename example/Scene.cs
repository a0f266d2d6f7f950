// Creates the objects the game's Unity scene would hold, with the components and inspector
// values the scripts read, wired as the inspector would. Art is blank: empty meshes, textures and
// clips, plain materials.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

static class Scene
{
    /// <summary>
    /// The position is set after parenting, so it is relative to the parent; an object without a
    /// parent gets it as its world position.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject Obj(string name, GameObject parent) { return Obj(name, parent, Vector3.zero); }

    static TextMesh Text(string name, GameObject parent, Vector3 localPosition, string text)
    {
        var label = Obj(name, parent, localPosition).AddComponent<TextMesh>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Each object is passed to Engine.MakePrefab as soon as it is created, before any components
    /// are added. Every prefab reference that Build wires up comes from this helper.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        Engine.MakePrefab(go);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>
    /// Makes a child with a looping, empty clip that starts at volume 0.
    /// </summary>
    static AudioSource Music(string name, GameObject parent)
    {
        var source = Obj(name, parent).AddComponent<AudioSource>();
        source.clip = new AudioClip();
        source.loop = true;
        source.volume = 0;
        return source;
    }

    /// <summary>
    /// Points and handles are appended as parallel lists with one handle per point, so both arrays
    /// must have the same length. Anything already in the curve's lists stays in front of them.
    /// </summary>
    static BezierCurve Curve(string name, GameObject parent, Vector3[] points, Vector3[] handles)
    {
        var curve = Obj(name, parent).AddComponent<BezierCurve>();
        curve.points.AddRange(points);
        curve.handles.AddRange(handles);
        return curve;
    }

    static ParticleSystem Particles(GameObject go, float duration)
    {
        var particles = go.AddComponent<ParticleSystem>();
        // MainModule is a struct, but its setters write through to the particle system, so setting
        // the duration on this copy still takes effect.
        var main = particles.main;
        main.duration = duration;
        return particles;
    }

    static void Mesh(GameObject go)
    {
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        go.AddComponent<MeshRenderer>().material = new Material();
    }

    public static void Build(int startArea)
    {
        // BeginScene comes before any object is created and EndScene after all wiring; every
        // object Build makes falls between the two calls.
        Engine.BeginScene();

        // The game: the GameContainer's objects come first, so their Start runs before
        // MainManager hides the container.
        var gameContainer = Obj("GameContainer", null);
        var gameManagerObject = Obj("GameManager", gameContainer);
        var gameManager = gameManagerObject.AddComponent<GameManager>();
        var placer = gameManagerObject.AddComponent<ObjectPlacer>();
        // Comes from the host's optional first argument, and is 0 when there is none.
        gameManager.startArea = startArea;
        // Four positions that pair by index with the four tutorial objects and texts made below.
        gameManager.TutorialPos = new List<float> { 30, 60, 90, 120 };

        var player = Obj("Player", gameContainer);
        var playerTube = player.AddComponent<TubeObject>();
        playerTube.setUp = true;
        var playerController = player.AddComponent<PlayerController>();
        // Starts disabled, as do CamFollow, the menu buttons and CarContainerController.
        playerController.enabled = false;
        // The player is the middle tube object; the two UberShips become the left and right ones.
        playerController.MiddleTubeObject = playerTube;
        var playerCar = Obj("CarModel", player, new Vector3(0, 0.1f, 0));
        playerCar.AddComponent<Car>().PlayerController = playerController;
        Box(playerCar, Vector3.zero, new Vector3(0.3f, 0.2f, 0.6f));
        // Side 0 is the left brush at x -0.4 and side 1 the right brush at +0.4; BrushID takes the
        // side number.
        for (int side = 0; side < 2; side++)
        {
            var brush = Obj(side == 0 ? "BrushLeft" : "BrushRight", player, new Vector3(side == 0 ? -0.4f : 0.4f, 0.1f, 0));
            var closeTouch = brush.AddComponent<CloseTouch>();
            closeTouch.PlayerController = playerController;
            closeTouch.BrushID = side;
            Box(brush, Vector3.zero, new Vector3(0.5f, 0.3f, 1f));
        }
        Obj("Tail", player, new Vector3(0, 0.1f, 0.5f)).AddComponent<Tail>();

        var uberShips = new UberShip[2];
        for (int side = 0; side < 2; side++)
        {
            var ship = Obj(side == 0 ? "UberShipLeft" : "UberShipRight", gameContainer);
            var shipTube = ship.AddComponent<TubeObject>();
            shipTube.setUp = true;
            uberShips[side] = ship.AddComponent<UberShip>();
            // Each ship gets seven models named car_0 to car_6, the same names the car selection
            // uses.
            for (int car = 0; car < 7; car++)
            {
                var model = Obj("car_" + car, ship, new Vector3(0, 0.1f, 0));
                uberShips[side].cars.Add(new UberShip.CarInfo { carObject = model, nameID = "car_" + car });
            }
            ship.AddComponent<Car>().PlayerController = playerController;
            Box(ship, new Vector3(0, 0.1f, 0), new Vector3(0.3f, 0.2f, 0.6f));
            // The ship made at side 0 fills the left slot and the ship at side 1 the right slot,
            // matching uberShips[0] and uberShips[1] below.
            if (side == 0) playerController.LeftTubeObject = shipTube; else playerController.RightTubeObject = shipTube;
        }
        gameManager.PlayerController = playerController;
        gameManager.UberShipLeft = uberShips[0];
        gameManager.UberShipRight = uberShips[1];

        var gameOverObject = Obj("GameOverObject", gameContainer);
        gameOverObject.AddComponent<TubeObject>();
        var sign = gameOverObject.AddComponent<GameOverSign>();
        sign.container = Obj("Container", gameOverObject);
        // The score labels start empty and are filled later; the captions below have fixed text.
        sign.TotalScoreLabel = Text("TotalScore", sign.container, new Vector3(0, 1, 0), "");
        sign.ManeuverScoreLabel = Text("ManeuverScore", sign.container, new Vector3(1, 0.5f, 0), "");
        sign.SpeedScoreLabel = Text("SpeedScore", sign.container, new Vector3(-1, 0.5f, 0), "");
        sign.DistanceLabel = Text("Distance", sign.container, new Vector3(0, 0.5f, 0), "");
        sign.AreaTitle = Text("AreaTitle", sign.container, new Vector3(0, 1.5f, 0), "");
        sign.UpcomingAreaLabel = Text("UpcomingArea", sign.container, new Vector3(0, 0, 0), "");
        sign.NewHighscoreLabel = Text("NewHighscore", sign.container, new Vector3(0, 2, 0), "N E W  H I G H S C O R E");
        sign.NewCarLabel = Text("NewCar", sign.container, new Vector3(0, -0.5f, 0), "N E W  C A R  U N L O C K E D");
        sign.otherLabels = new List<TextMesh>
        {
            Text("ScoreCaption", sign.container, new Vector3(0, 1.2f, 0), "S C O R E"),
            Text("ManeuverCaption", sign.container, new Vector3(1, 0.7f, 0), "M A N E U V E R"),
            Text("SpeedCaption", sign.container, new Vector3(-1, 0.7f, 0), "S P E E D"),
        };
        sign.WhiteBG = Obj("WhiteBG", sign.container);
        Mesh(sign.WhiteBG);
        // The container is deactivated after all its children exist, so the whole sign, captions
        // included, starts hidden and is left out of the host's printout.
        sign.container.SetActive(false);

        // The camera, with what follows it.
        var cameraObject = Obj("MainCamera", null);
        var camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animator>();
        var camFollow = cameraObject.AddComponent<CamFollow>();
        camFollow.enabled = false;
        var visual = cameraObject.AddComponent<VisualController>();
        visual.TubeMaterial = new Material();
        visual.OuterFogMaterial = new Material();
        visual.InnerFogMaterial = new Material();
        visual.MenuCameraColor = new Color(0.05f, 0.05f, 0.1f, 1);
        visual.CarSelectionCameraColor = new Color(0.1f, 0.05f, 0.05f, 1);
        visual.CarSelectionOuterFogColor = new Color(0.3f, 0.1f, 0.1f, 0.5f);
        visual.CarSelectionInnerFogColor = new Color(0.2f, 0.05f, 0.05f, 0.5f);
        var vortex = cameraObject.AddComponent<Vortex>();
        vortex.angle = 0;
        // One material instance is shared by CamFollow here and by MainManager further down.
        var areaLabelMaterial = new Material();
        var areaNameLabel = Text("AreaNameLabel", cameraObject, new Vector3(0, 0.5f, 3), "");
        var speedLabel = Text("SpeedLabel", cameraObject, new Vector3(0, 0.3f, 3), "");
        camFollow.areaNameLabel = areaNameLabel.gameObject;
        camFollow.speedNameLabel = speedLabel.gameObject;
        camFollow.streetNameMaterial = areaLabelMaterial;
        gameManager.camera = camera;
        gameManager.VisualController = visual;

        // The drive's interface.
        var gameUI = Obj("GameUI", null);
        var lifeBarObject = Obj("LifeBar", gameUI);
        lifeBarObject.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 20);
        var lifeBar = lifeBarObject.AddComponent<LifeBar>();
        lifeBar.LifeBarTexture = new Texture2D(16, 16);
        lifeBar.ColorList = new List<Color>();
        // Five colours whose green falls by 0.2 per step, from (1, 1, 0.2) at i = 0 to (1, 0.2,
        // 0.2) at i = 4, each with alpha 0.8.
        for (int i = 0; i < 5; i++) lifeBar.ColorList.Add(new Color(1, 1 - i * 0.2f, 0.2f, 0.8f));
        lifeBar.playerController = playerController;
        // Both recharge images sit under GameUI rather than under the LifeBar, so the host's life
        // bar count leaves them out.
        lifeBar.LifeRecharge = Obj("LifeRecharge", gameUI).AddComponent<Image>();
        lifeBar.LifeRechargeInner = Obj("LifeRechargeInner", gameUI).AddComponent<Image>();

        // The tube's looks, per area.
        var tubeEffects = Obj("TubeEffects", null);
        var milkyTube = tubeEffects.AddComponent<MilkyTube>();
        milkyTube.MilkyTubeMaterial = new Material();
        var rainBowTube = tubeEffects.AddComponent<RainBowTube>();
        rainBowTube.mat = new Material();
        // The same RainBowTube instance goes to both the GameManager and the AreaManager.
        gameManager.rainBowTube = rainBowTube;

        var areaManager = Obj("AreaManager", null).AddComponent<AreaManager>();
        areaManager.MilkyTubeController = milkyTube;
        areaManager.RainBowTube = rainBowTube;
        areaManager.areaObjects = new List<GameObject>();
        // Eleven areas, indices 0 to 10, each with scenery 50 units ahead, scaled by 20, plus a
        // five-second star emitter. Every area starts inactive.
        for (int i = 0; i < 11; i++)
        {
            var area = Obj("Area_" + i, areaManager.gameObject);
            var areaObject = area.AddComponent<AreaObject>();
            var scenery = Obj("Scenery", area, new Vector3(0, 0, 50));
            scenery.transform.localScale = new Vector3(20, 20, 20);
            scenery.AddComponent<RandomMovement>().scales = new Vector3(5, 5, 5);
            Mesh(scenery);
            areaObject.scaleObjects = new List<GameObject> { scenery };
            areaObject.particleObjects = new List<ParticleSystem> { Particles(Obj("Stars", area), 5) };
            area.SetActive(false);
            areaManager.areaObjects.Add(area);
        }
        gameManager.areaManager = areaManager;

        // Curves: the pattern segment types 0 (an S bend) and 1 (a rising turn).
        var curves = Obj("Curves", null);
        // The order in which curves are added sets their segment type numbers: SBend is 0 and
        // RisingTurn is 1.
        gameManager.curves.Add(Curve("SBend", curves,
            new[] { new Vector3(0, 0, 0), new Vector3(40, 20, 100), new Vector3(0, 0, 200) },
            new[] { new Vector3(0, 0, 40), new Vector3(0, 0, 40), new Vector3(0, 0, 40) }));
        gameManager.curves.Add(Curve("RisingTurn", curves,
            new[] { new Vector3(0, 0, 0), new Vector3(100, 40, 100) },
            new[] { new Vector3(0, 0, 60), new Vector3(60, 0, 0) }));

        var tubeMeshPrefab = Prefab("TubeMeshPrefab");
        Mesh(tubeMeshPrefab);
        tubeMeshPrefab.AddComponent<TubeSegment>();
        gameManager.TubeMeshPrefab = tubeMeshPrefab;

        // The tutorial signs keep to the player's lane.
        gameManager.tutorialObject = new List<TubeObject>();
        // Text i goes on tutorial object i, and both pair by index with TutorialPos.
        string[] tutorialTexts = { "PRESS LEFT OR RIGHT TO STEER", "PRESS UP TO DRIVE FAST", "PRESS DOWN TO SPLIT", "PRESS AN ARROW KEY TO GO" };
        for (int i = 0; i < 4; i++)
        {
            var tutorial = Prefab("Tutorial_" + i);
            gameManager.tutorialObject.Add(tutorial.AddComponent<TubeObject>());
            // Lifts each sign 1.5 units off the tube along the normal.
            tutorial.GetComponent<TubeObject>().normalOffset = 1.5f;
            tutorial.AddComponent<AngleCloner>();
            Text("Text", tutorial, Vector3.zero, tutorialTexts[i]);
        }

        // The prefabs of the patterns' object ids.
        var crash = Prefab("CrashParticles");
        // One crash effect prefab, lasting 1.5 s, is shared by the AICar and the Police.
        Particles(crash, 1.5f);

        var barrier = Prefab("Barrier");
        // A barrier's mesh starts from the centre line.
        var barrierTube = barrier.AddComponent<TubeObject>();
        barrierTube.isLongCollider = true;
        barrierTube.normalOffset = 0;
        Mesh(barrier);
        // A mesh collider follows the barrier's own shape, unlike the box colliders used
        // elsewhere.
        barrier.AddComponent<MeshCollider>();
        barrier.AddComponent<Barrier>().quad = Obj("Quad", barrier);
        Mesh(barrier.GetComponent<Barrier>().quad);

        var adsign = Prefab("Adsign");
        adsign.AddComponent<TubeObject>().setUp = true;
        var adQuad = Obj("Quad", adsign, new Vector3(0, 1.3f, 0));
        Mesh(adQuad);
        Box(adQuad, Vector3.zero, new Vector3(0.4f, 0.6f, 0.1f));
        adsign.AddComponent<Adsign>().quad = adQuad;

        var mover = Prefab("Mover");
        mover.AddComponent<TubeObject>().setUp = true;
        mover.AddComponent<Mover>();
        Mesh(mover);
        Box(mover, new Vector3(0, 0.15f, 0), new Vector3(0.3f, 0.3f, 0.3f));

        var cone = Prefab("TrafficCone");
        cone.AddComponent<TubeObject>().setUp = true;
        cone.AddComponent<TrafficCone>();
        Mesh(cone);
        Box(cone, new Vector3(0, 0.1f, 0), new Vector3(0.2f, 0.2f, 0.2f));

        var aiCar = Prefab("AICar");
        aiCar.AddComponent<TubeObject>().setUp = true;
        aiCar.AddComponent<AICar>().crashPartSystem = crash;
        Mesh(aiCar);
        Box(aiCar, new Vector3(0, 0.1f, 0), new Vector3(0.3f, 0.2f, 0.6f));

        var police = Prefab("Police");
        police.AddComponent<TubeObject>().setUp = true;
        police.AddComponent<AudioSource>().clip = new AudioClip();
        Box(police, new Vector3(0, 0.1f, 0), new Vector3(0.3f, 0.2f, 0.6f));
        var policeScript = police.AddComponent<Police>();
        policeScript.crashPartSystem = crash;
        policeScript.Container = Obj("Siren", police);
        Mesh(policeScript.Container);

        var decor = Prefab("Decor");
        // The decor is not set up like the other objects and sits 4 units out along the normal.
        decor.AddComponent<TubeObject>().normalOffset = 4;
        var decorModel = Obj("Model", decor);
        Mesh(decorModel);
        decorModel.AddComponent<RandomMovement>();

        var deadEnd = Prefab("DeadEnd");
        deadEnd.AddComponent<TubeObject>().setUp = true;
        Mesh(deadEnd);

        var endWall = Prefab("EndWall");
        endWall.AddComponent<TubeObject>().setUp = true;
        Mesh(endWall);
        Box(endWall, Vector3.zero, new Vector3(4, 4, 1));

        // Each pair gives a prefab's name and short id, and pairs with the prefab at the same
        // index in the next array, nine in each. For example, index 3 joins "TrafficCone" and "tc"
        // to the cone, so reordering one array means reordering the other.
        var entries = new[] {
            new[] { "Barrier", "b" }, new[] { "Adsign", "s" }, new[] { "Mover", "m" }, new[] { "TrafficCone", "tc" },
            new[] { "AICar", "c" }, new[] { "Police", "p" }, new[] { "Decor", "d" }, new[] { "DeadEnd", "de" }, new[] { "EndWall", "eb" } };
        var prefabs = new[] { barrier, adsign, mover, cone, aiCar, police, decor, deadEnd, endWall };
        for (int i = 0; i < entries.Length; i++)
            placer.ObjectList.Add(new ObjectPlacer.ObjectMapEntry { nameID = entries[i][0], shortID = entries[i][1], gameObject = prefabs[i] });

        // The intro.
        var introContainer = Obj("IntroContainer", null, new Vector3(0, 1519, 10));
        var tapToStart = Text("TapToStartLabel", introContainer, Vector3.zero, "");
        var introBg = Obj("IntroBgContainer", null, new Vector3(0, 1519, 40));
        introBg.AddComponent<Animator>();
        var sun = Obj("SunContainer", null, new Vector3(0, 1540, 80));
        sun.AddComponent<Animator>();
        var gridTube = Obj("GridTube", null, new Vector3(0, 1519, 0));
        Mesh(gridTube);
        // Both fog objects are children of the camera, so they move with it.
        var outerFog = Obj("OuterFog", cameraObject);
        var innerFog = Obj("InnerFog", cameraObject);

        // The map, with its path through the areas.
        var mapContainer = Obj("MapContainer", null);
        var map = mapContainer.AddComponent<MapController>();
        map.menuCamera = camera;
        map.areaManager = areaManager;
        // A straight path of two points from x 0 to x 115 at y -8, z -185.
        map.curve = Curve("MapPath", mapContainer,
            new[] { new Vector3(0, -8, -185), new Vector3(115, -8, -185) },
            new[] { new Vector3(10, 0, 0), new Vector3(10, 0, 0) });
        // Twelve positions, 0 to 110 in steps of 10: one more than the eleven map areas. The
        // bounds span the same 0 to 110.
        for (int i = 0; i < 12; i++) map.areaPositions.Add(i * 10f);
        map.bounds = new Vector2(0, 110);
        map.debugObject = Obj("DebugMarker", mapContainer);
        var scoreLabel = Prefab("ScoreLabel");
        scoreLabel.AddComponent<TextMesh>();
        map.scoreLabel = scoreLabel;
        var scoreLine = Prefab("ScoreLine");
        Mesh(scoreLine);
        map.scoreLabelLine = scoreLine;
        for (int i = 0; i < 11; i++)
        {
            var areaContainer = Obj("MapArea_" + i, mapContainer);
            map.AreaContainer.Add(areaContainer);
            // Label i sits at x = i * 10 + 5, halfway between positions i and i + 1; area 3's
            // label, for example, is at 35. Its parents are at the origin, so this is also its
            // world position.
            map.labels.Add(Text("Label", areaContainer, new Vector3(i * 10f + 5, -10, -185), ""));
        }

        var menuContainer = Obj("MenuContainer", null);
        // A local helper that puts each button under the menu container with a disabled MenuObject
        // and a TextMesh showing its caption.
        GameObject Button(string name, string text, Vector3 offset)
        {
            var button = Obj(name, menuContainer);
            var menuObject = button.AddComponent<MenuObject>();
            menuObject.Offset = offset;
            menuObject.enabled = false;
            button.AddComponent<TextMesh>().text = text;
            return button;
        }
        map.InfoButton = Button("InfoButton", "OPTIONS <I>", new Vector3(0.1f, 0.9f, 10));
        map.PlayButton = Button("PlayButton", "PLAY <SPACE>", new Vector3(0.9f, 0.1f, 10));
        map.CarButton = Button("CarButton", "CARS <G>", new Vector3(0.5f, 0.9f, 10));
        map.QuitButton = Button("QuitButton", "QUIT <Q>", new Vector3(0.9f, 0.9f, 10));
        // The leaderboard button has empty text, so the host never prints it.
        map.LeaderboardButton = Button("LeaderboardButton", "", new Vector3(0.1f, 0.1f, 10));

        // Car selection.
        var carContainer = Obj("CarContainer", null, new Vector3(0, -300, 0));
        var cars = carContainer.AddComponent<CarContainerController>();
        cars.enabled = false;
        // CarContainerController shows the model whose list index equals the car number, so car_n
        // must be added at index n.
        for (int i = 0; i < 7; i++)
        {
            var model = Obj("car_" + i, carContainer);
            Mesh(model);
            cars.CarModels.Add(model);
        }
        cars.NameLabel = Text("CarName", carContainer, new Vector3(0, 6, 0), "");
        cars.Effect0Label = Text("CarEffect0", carContainer, new Vector3(0, 4, 0), "");
        cars.Effect1Label = Text("CarEffect1", carContainer, new Vector3(0, 3, 0), "");
        cars.UnlockLabel = Text("CarUnlock", carContainer, new Vector3(0, -3, 0), "");
        // The car labels start hidden until selection mode turns them on.
        foreach (var label in new[] { cars.NameLabel, cars.Effect0Label, cars.Effect1Label, cars.UnlockLabel })
            label.gameObject.SetActive(false);

        // Options; the scene's label reads the unmuted text.
        var options = Obj("GameOptionsContainer", null);
        options.AddComponent<Options>().muteLabel = Text("MuteLabel", options, Vector3.zero, "MUTE AUDIO <M>");
        // The options container starts hidden, mute label included.
        options.SetActive(false);

        // Sound.
        var soundObject = Obj("SoundController", null);
        var sound = soundObject.AddComponent<SoundController>();
        sound.MenuMusic = Music("MenuMusic", soundObject);
        sound.GameMusic = Music("GameMusic", soundObject);
        sound.EndMusic = Music("EndMusic", soundObject);
        sound.EffectSource = Obj("Effects", soundObject).AddComponent<AudioSource>();
        // The effect clips have no audio, so these lengths are the only durations they carry.
        sound.SE_Click = new AudioClip { length = 0.1f };
        sound.SE_Reverse = new AudioClip { length = 0.5f };
        sound.SE_SelfDestruct = new AudioClip { length = 1f };
        sound.SE_CarHorn = new AudioClip { length = 0.5f };
        sound.SE_GameEnd = new AudioClip { length = 1f };

        // MainManager is created last and gets references to the camera, the managers and the
        // containers made above.
        var mainManager = Obj("MainManager", null).AddComponent<MainManager>();
        mainManager.MainCamera = camera;
        mainManager.GameManager = gameManager;
        mainManager.VisualController = visual;
        mainManager.IntroContainer = introContainer;
        mainManager.IntroBgContainer = introBg;
        mainManager.SunContainer = sun;
        mainManager.MapContainer = mapContainer;
        mainManager.CarContainer = carContainer;
        mainManager.GameContainer = gameContainer;
        mainManager.GameUI = gameUI;
        mainManager.GameOptionsContainer = options;
        mainManager.MenuContainer = menuContainer;
        mainManager.GridTube = gridTube;
        // This is the same plain material that Mesh gave the grid tube's renderer.
        mainManager.GridTubeMaterial = gridTube.GetComponent<MeshRenderer>().material;
        mainManager.OuterFog = outerFog;
        mainManager.InnerFog = innerFog;
        mainManager.AreaNameLabel = areaNameLabel.gameObject;
        mainManager.SpeedLabel = speedLabel.gameObject;
        mainManager.AreaLabelMaterial = areaLabelMaterial;
        mainManager.TapToStartLabel = tapToStart;

        Engine.EndScene();
    }
}
