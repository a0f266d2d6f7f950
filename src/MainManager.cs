/*
 * Runs the game's front end as a state machine over intro, map, car selection, options and the
 * driving game, using the GameState value held in _gameState. Start loads saved data, sound and
 * the GameManager, sets which containers are visible, then starts the camera animation into the
 * intro. Each frame, LateUpdate reads the keys allowed in the current state and calls a Trigger
 * method. A Trigger method sets a transitional state and starts MoveTo or ScaleTo tweens, or a
 * coroutine; the tween's completion callback or the coroutine then sets the settled state.
 * _tempCamPos and mapToGameOffset record camera positions so that each return trip can move the
 * camera back to where it left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainManager : MonoBehaviour {

    // gamestate
    private enum GameState
    {
        Start,
        /// <summary>
        /// Transitional states accept no key input, because LateUpdate reads keys only in Game,
        /// Intro, Map, CarSelection and Options.
        /// </summary>
        StartToIntroTansition,
        Intro,
        Map,
        CarSelection,
        Game,
        IntroMapTransition,
        MapToHighscoreTransition,
        MapSelectionTransition,
        MapGameTranslation,
        GameMapTransition,
        SelectionToMap,
        GameToResetTransition,
        ResetToGameTransition,
        MapToOptionsTranslation,
        Options,
		OptionsToMapTranslation,
    }

    /// <summary>
    /// TriggerStartToIntro and IntroToMapAnimationCompleted act on Camera.main rather than on this
    /// field.
    /// </summary>
    public Camera MainCamera;
 
    public GameManager GameManager;
    public VisualController VisualController;

    [Space(15)]
    public GameObject IntroContainer;
    public GameObject IntroBgContainer;
    public GameObject SunContainer;
    public GameObject MapContainer;
    public GameObject CarContainer;

    public GameObject GameContainer;
    public GameObject GameUI;
    public GameObject GameOptionsContainer;

    public GameObject MenuContainer;
    public GameObject GridTube;
    public Material GridTubeMaterial;

    [Space (15)]
    public GameObject OuterFog;
    public GameObject InnerFog;

    public GameObject AreaNameLabel;
    public GameObject SpeedLabel;

    public Material AreaLabelMaterial;

    public TextMesh TapToStartLabel;

    /// <summary>
    /// Chooses which LateUpdate blocks run in a frame.
    /// </summary>
    GameState _gameState;

    /// <summary>
    /// End pose of the LateUpdate interpolation between map and game, set by TriggerMapToGame and
    /// TriggerGameToMap.
    /// </summary>
    Vector3 _gameCamPosTarget;
    Vector3 _gameCamRotTarget;

    /// <summary>
    /// Start pose of that same interpolation.
    /// </summary>
    Vector3 _gameCamPosOld;
    Vector3 _gameCamRotOld;

	void Awake() {
        QualitySettings.vSyncCount = 0;   // VSync must be disabled
        Application.targetFrameRate = 60; // Then we can override the frame rate.
	}

	// Use this for initialization
	void Start () {
		SaveDataManager.GetInstance().LoadDataFromDisk();

        // The scene must contain a SoundController, since init is called on the found object with
        // no null check.
        FindObjectOfType<SoundController>().init();

        DataDictionary.Shared().loadData();
        GameManager.Init();

        Shader.SetGlobalFloat("scrollSpeed", 1f);

        _gameState = GameState.Start;

        // set proper state
        OuterFog.SetActive(true);
        InnerFog.SetActive(true);

        GameUI.SetActive(false);

        AreaNameLabel.SetActive(true);
        SpeedLabel.SetActive(true);

        // The area label material starts at zero opacity.
        AreaLabelMaterial.SetFloat("_opacity", 0);

        GameContainer.SetActive(false);

        CarContainer.GetComponent<CarContainerController>().setSelectedCar(SaveDataManager.GetInstance().GetSelectedCar());
        GameOptionsContainer.SetActive(false);

        // The IntroMapTransition block in LateUpdate lowers both alphas each frame, so the colours
        // are set back here to full-alpha red and blue.
        GridTubeMaterial.SetColor("_Color", Color.red);
        GridTubeMaterial.SetColor("_Color2", Color.blue);
   
        // Gives "P R E S S  S P A C E", with every letter already spaced.
        TapToStartLabel.text = "P r e s s  S p a c e".ToUpper();

        TriggerStartToIntro();
	}

    //
    // Events
    //
    public void GameOverEvent() {
        // Hides only the game UI, and _gameState stays Game, so Escape and R still work after game
        // over.
        GameUI.SetActive(false);
    }

    //
    // Game Management
    //
    private Vector3 _tempCamPos;
    private Vector3 _tempCarPos;
    void TriggerStartToIntro() {
        _gameState = GameState.StartToIntroTansition;
        // The 3-second ScaleTo completion callback, not the animator, moves the state on to Intro.
        MainCamera.transform.position = new Vector3(0, 1519, 0);

        Camera.main.gameObject.GetComponent<Animator>().SetTrigger("startToIntro");
        Camera.main.gameObject.AddComponent<ScaleTo>().execute(Vector3.one, 3.0f, StartToIntroFinished);	
    }

    public void StartToIntroFinished() {
        _gameState = GameState.Intro;
    }

    /// <summary>
    /// Seconds since a map-to-game or game-to-map transition began; both triggers reset it to 0.
    /// </summary>
    float _mapToGameTimer;
    /// <summary>
    /// Camera position on the map when the game was entered. It is the camera's return target and,
    /// offset by -100 in y, the point chunks are centred on.
    /// </summary>
    Vector3 mapToGameOffset;
    /// <summary>
    /// Ends the intro-to-map trip: the intro is hidden and the MapController, disabled during the
    /// camera move, is enabled again.
    /// </summary>
    public void ToMapHighscoreAnimationFinnished() {
        _gameState = GameState.Map;
        IntroContainer.SetActive(false);

        MapContainer.GetComponent<MapController>().enabled = true;
    }

    public void IntroToMapAnimationCompleted() {
        var totalDistance = SaveDataManager.GetInstance().GetTopDistance();

        _gameState = GameState.MapToHighscoreTransition;

        // Working through the offsets gives moveTo = camera + (scorePos - zeroPos) + (3,0,-2).
        // With camera x 0, zero point x 10 and score point x 50, moveTo.x is 43.
        var mapPosOffset = MapContainer.GetComponent<MapController>().GetWorldPositionForScoreDistance(0) - new Vector3(3f, 0.0f, -2.0f);
        var camOffset = mapPosOffset - Camera.main.transform.position;

        var scorePosition = MapContainer.GetComponent<MapController>().GetWorldPositionForScoreDistance(totalDistance);
        var moveTo = scorePosition - camOffset;

        // fixed z height
        moveTo.z = -196.2f;
        moveTo.y = -4.55f;

        Camera.main.gameObject.AddComponent<MoveTo>().execute(moveTo, 2f, ToMapHighscoreAnimationFinnished);
        // The map stays disabled for the 2-second move. EntersMap is called at its start, and the
        // callback enables the map again.
        MapContainer.GetComponent<MapController>().enabled = false;
        
        MapContainer.GetComponent<MapController>().EntersMap();
    }

    /// <summary>
    /// Callback of the camera MoveTo started in TriggerMapToCarSelection.
    /// </summary>
    public void MapToSelectionAnimationFinished() {
        _gameState = GameState.CarSelection;
        CarContainer.GetComponent<CarContainerController>().enabled = true;
        CarContainer.GetComponent<CarContainerController>().SetSelectionMode(true);
    }

    public void SelectionToMapAnimationFinished() {
        CarContainer.GetComponent<CarContainerController>().enabled = false;

        MapContainer.GetComponent<MapController>().enabled = true;
        _gameState = GameState.Map;
        MapContainer.GetComponent<MapController>().EntersMap();
    }

    /// <summary>
    /// The 2-second wait matches the LateUpdate interpolation, whose factor _mapToGameTimer / 2
    /// reaches 1 at 2 seconds. Control of the camera then passes to CamFollow.
    /// </summary>
    IEnumerator TranslateFromMapToGame() {
        yield return new WaitForSeconds(2);
        _gameState = GameState.Game;
        MainCamera.GetComponent<CamFollow>().enabled = true;

        GameManager.startDriving();
        GameUI.SetActive(true);

        MapContainer.SetActive(false);
        MenuContainer.SetActive(false);
    }

    /// <summary>
    /// Same 2-second wait as the interpolation, then the state returns to Map.
    /// </summary>
    IEnumerator TranslateFromGameToMap() {
        yield return new WaitForSeconds(2);
        _gameState = GameState.Map;
        MapContainer.GetComponent<MapController>().EntersMap();
        GameUI.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the run and centres chunks on the same anchor as map entry. It then places the
    /// camera 300 units along the tube normal above the player, with CamFollow's rotation, and
    /// tweens it to the follow position. TriggerRestart's upward tween ends at that same point, so
    /// the reset happens while the camera is far away.
    /// </summary>
    void GameToResetTransitionFinished() {
        GameManager.restart();
        GameManager.CenterChunksToPosition(mapToGameOffset + new Vector3(0, -100, 0));

        MainCamera.transform.eulerAngles = MainCamera.GetComponent<CamFollow>().getEulerRotation();
        MainCamera.transform.position = GameManager.getPlayerPos() + GameManager.PlayerController.MiddleTubeObject.normal * 300f;

        MainCamera.gameObject.AddComponent<MoveTo>().execute(
            MainCamera.GetComponent<CamFollow>().getCamPosition(), 1.4f, ResetToGameTransitionFinished);
    }
    void ResetToGameTransitionFinished() {
        _gameState = GameState.Game;
        MainCamera.GetComponent<CamFollow>().enabled = true;

        GameManager.startDriving();
        GameUI.SetActive(true);
    }

    /// <summary>
    /// Records the camera pose as both the interpolation start and mapToGameOffset. It enables
    /// CamFollow only long enough to compute the target pose, then disables it so it does not fight
    /// the LateUpdate interpolation; the coroutine enables it again after 2 seconds.
    /// </summary>
    void TriggerMapToGame() {
        // sfx
        FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Reverse, 0.3f, 1.0f);

        // set container active
        GameContainer.SetActive(true);

        _gameState = GameState.MapGameTranslation;

        _gameCamPosOld = MainCamera.transform.position;
        _gameCamRotOld = MainCamera.transform.eulerAngles;

        mapToGameOffset = MainCamera.transform.position;

        GameManager.restart();
        // Chunks are centred 100 units below the camera that looks at the map.
        GameManager.CenterChunksToPosition(MainCamera.transform.position + new Vector3(0, -100, 0));

        GameContainer.transform.eulerAngles = Vector3.zero;

        MainCamera.GetComponent<CamFollow>().enabled = true;
        MainCamera.GetComponent<CamFollow>().TubeObject.updateTransform();

        _gameCamPosTarget = MainCamera.GetComponent<CamFollow>().getCamPosition();
        _gameCamRotTarget = MainCamera.GetComponent<CamFollow>().getEulerRotation();

        StartCoroutine(TranslateFromMapToGame());

        MapContainer.GetComponent<MapController>().LeavesMap();

        // Must come after getCamPosition and getEulerRotation have been read above.
        MainCamera.GetComponent<CamFollow>().enabled = false;
        _mapToGameTimer = 0;

        var soundController = FindObjectOfType<SoundController>();

        if (soundController != null) {
            soundController.FadeToGame();
        }

    }
    /// <summary>
    /// Interpolates from the current follow pose back to mapToGameOffset, with the pitch set to 8.4
    /// degrees. The map is shown at once while the menu visuals and music fade.
    /// </summary>
    void TriggerGameToMap() {
        // sfx
        FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Reverse, 0.2f, 0.8f);

        GameManager.stopDriving();
        MenuContainer.SetActive(true);
       
		
        MainCamera.GetComponent<CamFollow>().enabled = false;
        MainCamera.GetComponent<CamFollow>().hideStreetName();

        _gameState = GameState.GameMapTransition;

        // Moves the chunks back under the map anchor before the camera returns to it.
        GameManager.CenterChunksToPosition(mapToGameOffset + new Vector3(0, -100, 0));
        MainCamera.GetComponent<CamFollow>().TubeObject.updateTransform();
        GameManager.areaManager.setActiveArea(-1);

        _gameCamPosOld = MainCamera.GetComponent<CamFollow>().getCamPosition();
        _gameCamRotOld = MainCamera.transform.eulerAngles;

        _gameCamPosTarget = mapToGameOffset;
        _gameCamRotTarget = new Vector3(8.4f, 0, 0);

        StartCoroutine(TranslateFromGameToMap());

        _mapToGameTimer = 0;

        VisualController.FadeToMenu();

        MapContainer.SetActive(true);

        var soundController = FindObjectOfType<SoundController>();

        if (soundController != null) {
            soundController.FadeToMenu(5);
        }


    }

    void MapToOptionTranslationFinished() {
        _gameState = GameState.Options;
    }


	/// <summary>
	/// Callback of the 0.5-second return tween from options; it restores the map and hides the
	/// options panel.
	/// </summary>
	void OptionsToMapFinished() {
		MapContainer.GetComponent<MapController>().enabled = true;
		_gameState = GameState.Map;
		MapContainer.GetComponent<MapController>().EntersMap();

		GameOptionsContainer.SetActive(false);

	}
	
	/// <summary>
	/// Moves the camera back to _tempCamPos, saved by TriggerMapToOptions.
	/// </summary>
	void TriggerOptionsToMap() {
		_gameState = GameState.OptionsToMapTranslation;

		MainCamera.gameObject.AddComponent<MoveTo>().execute(
			_tempCamPos,
			0.5f, OptionsToMapFinished);

		VisualController.FadeToMenu();

	}
	
    /// <summary>
    /// Moves the camera up 200 units in 0.8 seconds and stores the start position for the return
    /// trip.
    /// </summary>
    void TriggerMapToOptions() {
        _gameState = GameState.MapToOptionsTranslation;

		_tempCamPos = MainCamera.transform.position;

		MainCamera.gameObject.AddComponent<MoveTo>().execute(
			MainCamera.transform.position + new Vector3(0, 200, 0),
			0.8f, MapToOptionTranslationFinished);

        MapContainer.GetComponent<MapController>().LeavesMap();
        MapContainer.GetComponent<MapController>().enabled = false;

        GameOptionsContainer.SetActive(true);
        // Placed 207 units above the camera position read here, against the camera's 200-unit
        // rise, so the panel ends up 7 units above the camera's destination when both read the
        // same start.
        GameOptionsContainer.transform.position = MainCamera.transform.position + new Vector3(0, 207, 0);

        VisualController.FadeToCarSelection();
    }

    /// <summary>
    /// Saves the camera and car positions for the return trip. Camera and cars tween together to a
    /// point 200 units up, with the cars 60 units ahead of the camera along its forward direction.
    /// </summary>
    void TriggerMapToCarSelection() {
        _gameState = GameState.MapSelectionTransition;

        // store old
        _tempCamPos = MainCamera.transform.position;
        _tempCarPos = CarContainer.transform.position;

        MainCamera.gameObject.AddComponent<MoveTo>().execute(
            MainCamera.transform.position + new Vector3(0, 200, 0),
            0.8f, MapToSelectionAnimationFinished);

        CarContainer.gameObject.AddComponent<MoveTo>().execute(
            MainCamera.transform.position + new Vector3(0, 200, 0) + MainCamera.transform.forward * 60.0f,
            0.8f);

        CarContainer.gameObject.GetComponent<CarContainerController>().willEnterSelectionMode();

        MapContainer.GetComponent<MapController>().LeavesMap();
        MapContainer.GetComponent<MapController>().enabled = false;


        VisualController.FadeToCarSelection();

    }

    /// <summary>
    /// Stops driving and pulls the camera 300 units along the middle tube's normal over 1.4
    /// seconds; GameToResetTransitionFinished then resets the game.
    /// </summary>
    void TriggerRestart() {

        // sfx
        FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Reverse, 0.3f, 0.6f);

        GameManager.stopDriving();
        GameUI.SetActive(false);

        MainCamera.GetComponent<CamFollow>().enabled = false;
        MainCamera.GetComponent<CamFollow>().hideStreetName();

        _gameState = GameState.GameToResetTransition;

        MainCamera.gameObject.AddComponent<MoveTo>().execute(
            GameManager.getPlayerPos() + GameManager.PlayerController.MiddleTubeObject.normal * 300f,
            1.4f, GameToResetTransitionFinished);
    }

    void TriggerCarSelectionToMap() {

        var selection = CarContainer.GetComponent<CarContainerController>().GetValidSelection();

        // A result of -1 leaves the saved car unchanged and calls ResetSelection. Any other result
        // is saved by index, so 2 becomes "car_2".
        if (selection == -1) {
            CarContainer.GetComponent<CarContainerController>().ResetSelection();
        }
        else{
            SaveDataManager.GetInstance().SetSelectedCar("car_" + selection);
        }

        _gameState = GameState.SelectionToMap;

        CarContainer.GetComponent<CarContainerController>().SetSelectionMode(false);

		// Both tweens take 0.5 seconds, so camera and cars arrive at their stored positions
		// together.
		MainCamera.gameObject.AddComponent<MoveTo>().execute(
			_tempCamPos,
			0.5f, SelectionToMapAnimationFinished);

		CarContainer.gameObject.AddComponent<MoveTo>().execute(
			_tempCarPos,
			0.5f);

        VisualController.FadeToMenu();
    }

    // Update is called once per frame
    void LateUpdate () {

        // game
        if (_gameState == GameState.Game)
        {
            if (Input.GetKey(KeyCode.Escape)) {
                TriggerGameToMap();
                FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Click, 0.2f, 1.0f);
            }
            else if (Input.GetKeyDown(KeyCode.R)){
                TriggerRestart();
                FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Click, 0.2f, 1.0f);
            }
        }

        // intro
        if(_gameState == GameState.Intro)
        {
            // GetKeyUp fires when the key is released, not while it is held.
            if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return)) {

                // sfx
                FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Click, 0.2f, 1.0f);

                _gameState = GameState.IntroMapTransition;
                MainCamera.GetComponent<Animator>().SetTrigger("introToMap");
                SunContainer.GetComponent<Animator>().SetTrigger("introToMap");
                IntroBgContainer.GetComponent<Animator>().SetTrigger("introToMap");

                // The intro shrinks to zero in 1 second. The 2-second downward move's callback
                // starts the next step.
                IntroContainer.AddComponent<ScaleTo>().execute(new Vector3(0, 0, 0), 1.0f);
                IntroContainer.AddComponent<MoveTo>().execute(IntroContainer.transform.position + new Vector3(0, -10, 0), 2.0f, IntroToMapAnimationCompleted);

            }
        }

        if (_gameState == GameState.IntroMapTransition) {
            var color1 = GridTubeMaterial.GetColor("_Color");
            var color2 = GridTubeMaterial.GetColor("_Color2");

            // Alpha falls by 2 per second, reaching 0 from 1 after 0.5 seconds. Nothing here
            // clamps it, so it keeps falling until the state changes.
            GridTubeMaterial.SetColor("_Color", new Color(color1.r, color1.g, color1.b, color1.a - Time.deltaTime * 2));
            GridTubeMaterial.SetColor("_Color2", new Color(color2.r, color2.g, color2.b, color2.a - Time.deltaTime * 2));
        }

        // map mode
        if (_gameState == GameState.Map) {
            // The else-if order means that, with several keys held, G wins over Space, Space over
            // Q, and Q over I.
            if (Input.GetKey(KeyCode.G)) {
                TriggerMapToCarSelection();
                FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Click, 0.2f, 1.0f);
            }
            else if (Input.GetKey(KeyCode.Space)) {
                // Plays no click sound; TriggerMapToGame plays its own reverse sound.
                TriggerMapToGame();
            }
            else if (Input.GetKey(KeyCode.Q)) {
                Application.Quit();
            }
            else if (Input.GetKey(KeyCode.I)){
                TriggerMapToOptions();
                FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Click, 0.2f, 1.0f);
            }
        }

        // transition between map and game
        if(_gameState == GameState.MapGameTranslation || _gameState == GameState.GameMapTransition) {
            _mapToGameTimer += Time.deltaTime;
            // After 1 second the factor is 0.5. Vector3.Lerp and Mathf.LerpAngle clamp it to 1, so
            // the camera holds at the target until the coroutine changes the state. LerpAngle
            // turns the short way across 360 degrees.
            float lerpTimer = _mapToGameTimer / 2f;

            MainCamera.transform.position = Vector3.Lerp(_gameCamPosOld, _gameCamPosTarget, lerpTimer);
            MainCamera.transform.eulerAngles = new Vector3(
                Mathf.LerpAngle(_gameCamRotOld.x, _gameCamRotTarget.x, lerpTimer),
                Mathf.LerpAngle(_gameCamRotOld.y, _gameCamRotTarget.y, lerpTimer),
                Mathf.LerpAngle(_gameCamRotOld.z, _gameCamRotTarget.z, lerpTimer)
            );
        }

        // selection
        if(_gameState == GameState.CarSelection) {

            // Keeps the cars 60 units in front of the camera every frame while the selection is
            // open.
            CarContainer.transform.position = MainCamera.transform.position + MainCamera.transform.forward * 60.0f;

            // Any of these four keys closes the selection, keeping the result of
            // GetValidSelection.
            if (
                Input.GetKey(KeyCode.Escape) ||
                Input.GetKey(KeyCode.Return) ||
                Input.GetKey(KeyCode.G) ||
                Input.GetKey(KeyCode.Space)) {
                // sfx
                FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Click, 0.2f, 1.0f);
                TriggerCarSelectionToMap();

            }

        }


        if (_gameState == GameState.Options) {

			// The same four keys close options and return to the map.
			if (
				Input.GetKey(KeyCode.Escape) ||
				Input.GetKey(KeyCode.Return) ||
				Input.GetKey(KeyCode.G) ||
				Input.GetKey(KeyCode.Space)) {
                // sfx
                FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_Click, 0.2f, 1.0f);
                TriggerOptionsToMap();

			}

		}

    }
}
