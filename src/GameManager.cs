/*
 * Runs one play-through of a ride along a generated tube. restart rebuilds the path from the start
 * area, LateUpdate advances it as the player moves, and TriggerGameOver scores the run and stores
 * it. Path segments come from the PathManager one at a time. Each new segment gets a Chunk
 * GameObject that holds its tube mesh and an object container, which ObjectPlacer fills.
 * _PathSegments is the window of segments from the current one forward. _chunkList keeps every
 * live chunk, including passed ones, until the player is 100 units beyond them. Init must run
 * before restart, and startDriving clears intro so LateUpdate starts acting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public PlayerController PlayerController;

	public GameObject TubeMeshPrefab;

	public UberShip UberShipLeft;
	public UberShip UberShipRight;
	public AreaManager areaManager;
	public VisualController VisualController;

    public RainBowTube rainBowTube;

	/// <summary>
	/// Handed by reference to the PathManager in Init, so segment generation reads these curves.
	/// </summary>
	public List<BezierCurve> curves = new List<BezierCurve>();

	/// <summary>
	/// Anzahl an Segmenten, die vor spielstart generiert werden (für übergang in den Flug genutzt)
	/// </summary>
	public int PreGeneratedSegments = 4;

	/// <summary>
	/// Sichtweite
	/// </summary>
	public int ChunkVisibilityRange = 3;

	/// <summary>
	/// Sichtweite für Objekte
	/// </summary>
	public int ChunkObjectVisibilityRange = 2;

	/// <summary>
	/// intro ist aktiv.
	/// </summary>
	public bool intro = true;

	/// <summary>
	/// Enthällt alle Chunks
	/// </summary>
	/// <value>The chunk list.</value>
	private List<GameObject> _chunkList = new List<GameObject>();

	/// <summary>
	/// Enthällt die generierten Pfadsegmente
	/// </summary>
	/// <value>The path segments.</value>
	public List<PathSegment> _PathSegments = new List<PathSegment>();

	/// <summary>
	/// Gameobject Container für die Chunks
	/// </summary>
	private GameObject _chunkContainer;

	/// <summary>
	/// Builds the mesh for each new segment in generateTubeMeshObject.
	/// </summary>
	private TubeMeshGenerator _tubeMeshGenerator;

	private PathManager _pathManager;

	/// <summary>
	/// The segment the player is on; it is always _PathSegments[0] once restart has filled the
	/// list. Its startPathPos and endPathPos are the base for the end wall, tutorial and shift
	/// checks.
	/// </summary>
	private PathSegment _currentPathSegment;

	/// <summary>
	/// Last area index applied to visuals and speed; LateUpdate compares it with the current
	/// segment's area to detect a transition.
	/// </summary>
	private int _currentArea;
	/// <summary>
	/// Segment index handed to the PathManager; restart sets it from the start area, and after that
	/// it is one past the last generated segment.
	/// </summary>
	private int _currentSegmentIndex;

	/// <summary>
	/// Stops the Lifes check from firing TriggerGameOver every frame once lives run out; restart
	/// clears it.
	/// </summary>
	private bool gameOver;

	public Camera camera;

	/// <summary>
	/// Path offsets from a segment start, one per tutorial object; checkTutorialFreeze reads
	/// indices 0 to 3, so while the tutorial runs this needs at least four entries and at least as
	/// many as tutorialObject.
	/// </summary>
	public List<float> TutorialPos;
	public bool tutorialActivated = false;

	public List<TubeObject> tutorialObject;

	public int startArea;

	/// <summary>
	/// Counts tutorial freezes already triggered; values 1 to 4 pick which key releases the current
	/// freeze.
	/// </summary>
	private int tutorialStep = 0;

	/// <summary>
	/// Shared by the end wall and the tutorial: while true, the tutorial triggers no next freeze
	/// and the end wall check does not freeze again.
	/// </summary>
	private bool playerFreezed = false;

	/// <summary>
	/// Creates the generator, path manager and chunk container that restart and segment generation
	/// use, so it must be called before restart.
	/// </summary>
	public void Init() {
		_tubeMeshGenerator = new TubeMeshGenerator();
		_pathManager = new PathManager();
		_chunkContainer = new GameObject("ChunkContainer");

		_pathManager.curves = curves;

		_chunkContainer.transform.parent = this.transform;
		_chunkContainer.transform.localPosition = Vector3.zero;

		GetComponent<ObjectPlacer>().init();
		_pathManager.setAreas(DataDictionary.Shared().getAreas());
	}

	/// <summary>
	/// Destroys the previous run's chunks and their meshes, then rebuilds the path and player state
	/// from startArea. Meshes created in code are not freed with their GameObject, so each
	/// sharedMesh is destroyed explicitly.
	/// </summary>
	public void restart() {
		//Reset Game
		for (var i = 0; i < _chunkList.Count; i++) {
			var mesh = _chunkList[i].GetComponent<Chunk>().tubeSegment.GetComponent<MeshFilter>().sharedMesh;
			UnityEngine.Object.Destroy(mesh);
			_chunkList[i].GetComponent<Chunk>().pathSegment.points.Clear();
			UnityEngine.Object.Destroy(_chunkList[i]);
		}

		gameOver = false;

		//Intro
		intro = true;
		playerFreezed = false;

		PlayerController.enabled = false;

		areaManager.setActiveArea(startArea);


		VisualController.FadeToArea(startArea, 0.1f);
		_currentArea = startArea;
		// With _PathSegments empty, generatePathSegments uses this index for the first segment;
		// for a start index s and four pregenerated segments, it builds s, s+1, s+2 and s+3.
		_currentSegmentIndex = DataDictionary.Shared().getSegmentIndexForArea(startArea);

		_chunkList.Clear();
		_PathSegments.Clear();

		_pathManager.Reset();

		_pathManager.ResetCoolDowns();

		// Null here makes the first generated segment have no predecessor, because
		// generatePathSegments falls back to _currentPathSegment when the list is empty.
		_currentPathSegment = null;

		//Pfad Segmente vorab generieren
		generatePathSegments(PreGeneratedSegments);

		//Set Current Path Segment
		_currentPathSegment = _PathSegments[0];

		PlayerController.reset(SaveDataManager.GetInstance().GetSelectedCar());
		PlayerController.MiddleTubeObject.Path = _currentPathSegment;
		// The first segment starts at the start area's distance; the extra 10 keeps obstacles from
		// being placed right where the player starts.
		PlayerController.MiddleTubeObject.PathPos = DataDictionary.Shared().getDistanceOfArea(startArea) + 10; //10 incremens to prevent obstical placment at start
		PlayerController.MiddleTubeObject.Angle = 0f;
		PlayerController.MiddleTubeObject.updateTransform();

		UberShipLeft.setCar(SaveDataManager.GetInstance().GetSelectedCar());
		UberShipRight.setCar(SaveDataManager.GetInstance().GetSelectedCar());

		PlayerController.updateTubeObjects();
    // The camera starts 5 units out during the intro, and LateUpdate eases it toward 1 once
    // driving begins.
    camera.GetComponent<CamFollow>().TubeObject = PlayerController.MiddleTubeObject;
    camera.GetComponent<CamFollow>().player = PlayerController;
		camera.GetComponent<CamFollow>().distance = 5.0f;

		// Tails stay locked while the intro runs; startDriving unlocks them.
		var tails = FindObjectsOfType<Tail>();
		foreach(var tail in tails) {
			tail.setLockedTail(true);
		}

    // The tutorial is forced on for the first run ever, and the flag is saved at once so later
    // restarts skip it.
    if (!SaveDataManager.GetInstance().TutorialShowed()) {
      tutorialActivated = true;
      SaveDataManager.GetInstance().setTutorialShowed(true);
    }

    if (tutorialActivated) {
      tutorialStep = 0;
      // Every tutorial object goes into the first segment's chunk at its TutorialPos offset, at
      // the player's angle of 0.
      for (var i = 0; i < tutorialObject.Count; i++) {
        var parentChunk = getChunkForPathSegment(_currentPathSegment);
        GameObject tutorialObj = Instantiate(tutorialObject[i].gameObject);

        tutorialObj.transform.parent = parentChunk.objectContainer.transform;
        tutorialObj.GetComponent<TubeObject>().Path = _currentPathSegment;
        tutorialObj.GetComponent<TubeObject>().Angle = PlayerController.MiddleTubeObject.Angle;
        tutorialObj.GetComponent<TubeObject>().PathPos = _currentPathSegment.startPathPos + TutorialPos[i];
      }
    }

		// Hides the sign left over from a previous game over.
		GameObject.Find("GameOverObject").GetComponent<GameOverSign>().setVisible(false);

    // Switches back from end music if the last run reached it.
    SoundController soundController = FindObjectOfType<SoundController>();
    if (soundController != null && soundController.IsPlayingEndMusic()) {
      soundController.FadeToGame();
    }
	}

	/// <summary>
	/// Generiert erzeugt neue Pfadsegmente
	/// </summary>
	/// <param name="count">Anzahl der zu erzeugenden Segmente</param>
	private void generatePathSegments(int count) {

		//Neue Segmente erzeugen
		for (int i = 0; i < count; i++) {

			// Each new segment is chained onto the last one in the list, and the index follows it:
			// a last index of 7 gives 8. With an empty list, the previous segment is
			// _currentPathSegment and the index stays as set by the caller.
			PathSegment previousPathSegment = _currentPathSegment;
			if (_PathSegments.Count > 0) {
				previousPathSegment = _PathSegments[_PathSegments.Count - 1];
				_currentSegmentIndex = previousPathSegment.segmentIndex + 1;
			}



			PathSegment psegment = _pathManager.generatePathSegment(previousPathSegment, _currentSegmentIndex);

			_PathSegments.Add(psegment);

			PathSegmentGenerated(psegment);
		}
	}

	/// <summary>
	/// Reagiert auf ein generiertes Pfadsegment
	/// </summary>
	/// <param name="segment">Segment.</param>
	private void PathSegmentGenerated(PathSegment segment) {

		//Create GameObject for Chunk and Add Chunk Component
		GameObject chunkObj = new GameObject("Chunk_" + segment.segmentIndex);
		chunkObj.transform.parent = _chunkContainer.transform;
		chunkObj.transform.localPosition = Vector3.zero;
		chunkObj.AddComponent<Chunk>().pathSegment = segment;
		chunkObj.GetComponent<Chunk>().SegmentIndex = segment.segmentIndex;

		//Save Reference
		_chunkList.Add(chunkObj);

		Chunk chunk = chunkObj.GetComponent<Chunk>();

		// generateTubeMeshObject looks up this chunk through _chunkList and creates its
		// objectContainer. It must therefore run after the Add above and before ObjectPlacer.place
		// below.
		generateTubeMeshObject(segment);

		GetComponent<ObjectPlacer>().place(segment, chunk.objectContainer.transform);

		//Teh Great End Wall
		TubeArea endArea = DataDictionary.Shared().getAreas()[DataDictionary.Shared().getAreas().Count - 1];
		// The segment one below the last area's segmentIndexEnd is the final one. It gets two
		// extra placed objects, LateUpdate freezes the player on it, and ShiftPathSegments
		// generates nothing past it.
		if (segment.segmentIndex == endArea.segmentIndexEnd - 1) {
			GetComponent<ObjectPlacer>().placeObject(segment, "de", 0, 173f, chunk.objectContainer.transform);
			GetComponent<ObjectPlacer>().placeObject(segment, "eb", 0, 190, chunk.objectContainer.transform);
		}

	}

	/// <summary>
	/// Gibt einen Chunk für ein angegebenes Pfadsegment zurück, wenn ein Chunk für dieses generiert wurde.
	/// </summary>
	/// <returns>The chunk for path segment.</returns>
	/// <param name="segment">Segment.</param>
	private Chunk getChunkForPathSegment(PathSegment segment) {
		// Linear search by reference; it returns null if the segment's chunk was never made or has
		// already been freed.
		for (int i = 0; i < _chunkList.Count; i++) {
			if (_chunkList[i].GetComponent<Chunk>().pathSegment == segment) {
				return _chunkList[i].GetComponent<Chunk>();
			}
		}
		return null;
	}

	/// <summary>
	/// Distance to the start of the area after the best one reached, scaled by 0.05 like the score
	/// distance and truncated. For example, next area at 3000 and player at 1000 gives 2000 × 0.05
	/// = 100.
	/// </summary>
	private int getDistanceToNewArea() {
		float nextAreaTubePos = DataDictionary.Shared().getDistanceOfArea(SaveDataManager.GetInstance().GetTopArea()+1);
		float distance = nextAreaTubePos - PlayerController.MiddleTubeObject.PathPos;
		return (int)(distance * 0.05f);
	}

	private void generateTubeMeshObject(PathSegment segment) {
		GameObject chunkObj = getChunkForPathSegment(segment).gameObject;

		//Create game Object Container
		GameObject objectContainer = new GameObject("ObjectContainer");
		objectContainer.transform.parent = chunkObj.transform;
		objectContainer.transform.localPosition = Vector3.zero;

		//Instantiate Prefab
		GameObject tubeMeshObj = Instantiate(TubeMeshPrefab);
		tubeMeshObj.name = "TubeMesh";
		// The mesh is built in the segment's local space, and the object is placed at
		// segment.position.
		tubeMeshObj.GetComponent<MeshFilter>().sharedMesh = _tubeMeshGenerator.generateMeshFromPathSegment(segment);
		tubeMeshObj.GetComponent<TubeSegment>().path = segment;

		tubeMeshObj.transform.parent = chunkObj.transform;
		tubeMeshObj.transform.position = segment.position;

		// The Chunk gets its container and tube segment only here, so it has neither until this
		// method runs.
		chunkObj.GetComponent<Chunk>().objectContainer = objectContainer;
		chunkObj.GetComponent<Chunk>().tubeSegment = tubeMeshObj.GetComponent<TubeSegment>();
	}

	/// <summary>
	/// Drops the passed segment and appends one new segment, unless the last one is already the
	/// final segment. Near the end, the window therefore shrinks toward one segment.
	/// </summary>
	private void ShiftPathSegments() {
		if (_PathSegments.Count > 0) {
			_PathSegments.RemoveAt(0);
			_currentPathSegment = _PathSegments[0];
		}

		//New Segments
		TubeArea endArea = DataDictionary.Shared().getAreas()[DataDictionary.Shared().getAreas().Count - 1];
		if (_PathSegments[_PathSegments.Count - 1].segmentIndex != endArea.segmentIndexEnd - 1) {
			generatePathSegments(1);
		}
	}

	/// <summary>
	/// Runs after the frame's movement and does nothing during the intro.
	/// </summary>
	void LateUpdate() {

    if (intro) return;

    if (!intro) {
      // The lerp rate scales with the current distance, so the pull-in slows as the camera closes.
      // For distance 5 and deltaTime 0.02, t = 0.03 and the distance becomes 4.88.
      camera.GetComponent<CamFollow>().distance = Mathf.Lerp(camera.GetComponent<CamFollow>().distance, 1f, Time.deltaTime * 0.3f * camera.GetComponent<CamFollow>().distance);
    }

    //Game-Over-Check
    if (PlayerController.Lifes <= 0 && !gameOver) TriggerGameOver(PlayerController.MiddleTubeObject.PathPos - 0.5f);

    //Great End Wall Check
    TubeArea endArea = DataDictionary.Shared().getAreas()[DataDictionary.Shared().getAreas().Count - 1];
    // On the final segment, once the player is 158 past its start, the player is frozen at +172.
    // Game over follows 6 seconds later, with the sign easing to the same spot.
    if (_currentPathSegment.segmentIndex == endArea.segmentIndexEnd - 1 &&
       !playerFreezed &&
       PlayerController.MiddleTubeObject.PathPos > _currentPathSegment.startPathPos + 158f
      ) {

			PlayerController.TriggerFreeze(_currentPathSegment.startPathPos + 172f);
      playerFreezed = true;

      if (!gameOver) StartCoroutine(TriggerDelayedGameOver(6f, _currentPathSegment.startPathPos + 172f));
		}

		//Tutorial Freeze Check
    checkTutorialFreeze();

    //Normal-Gameflow
    float tubePos = PlayerController.MiddleTubeObject.PathPos;
		// At most one segment shifts per frame.
		if (tubePos > _currentPathSegment.endPathPos) {
			ShiftPathSegments();
      // _currentSegmentIndex is the last generated segment, not the player's. End music starts
      // when generation reaches two past the third-last area's end.
      if (_currentSegmentIndex == DataDictionary.Shared().getAreas()[DataDictionary.Shared().getAreas().Count - 3].segmentIndexEnd + 2) {
        FindObjectOfType<SoundController>().TriggerEndMusic();
        rainBowTube.setCountDown(35.5f);
      }

    }

    // An area change fades visuals, switches area objects, sets speed from the area data and shows
    // its name; the last area gets black text and fades out all music.
    int areaIndex = DataDictionary.Shared().getAreaIndexForSegmentIndex(_currentPathSegment.segmentIndex);
    if (areaIndex != _currentArea) {
      _currentArea = areaIndex;
      VisualController.FadeToArea(areaIndex, 1f);
    

      areaManager.setActiveArea(areaIndex);

			PlayerController.AreaSpeed = DataDictionary.Shared().getAreas()[areaIndex].speed;

      Color textColor = Color.white;
      if (areaIndex >= DataDictionary.Shared().getAreas().Count-1) {
          textColor = Color.black;
          FindObjectOfType<SoundController>().FadeOutAllMusic();
      }

			camera.GetComponent<CamFollow>().showStreetName(DataDictionary.Shared().getAreas()[_currentArea].name.ToUpper(), DataDictionary.Shared().getAreas()[_currentArea].speed, textColor);
		}

		//FreeMemory
		for (int i = 0; i < _chunkList.Count; i++) {
			// Chunks are freed once the player is more than 100 past their segment end; i is
			// decremented so the element moved into slot i after RemoveAt is not skipped.
			if (tubePos > _chunkList[i].GetComponent<Chunk>().tubeSegment.path.endPathPos + 100) {
				Destroy(_chunkList[i].GetComponent<Chunk>().tubeSegment.GetComponent<MeshFilter>().sharedMesh);
				Destroy(_chunkList[i]);
				_chunkList.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Moves the whole path so the player ends up at targetPos. Window segments shift in the first
	/// loop; passed chunks' segments shift in the second, and the Contains check stops any segment
	/// moving twice. Each TubeObject then rebuilds its transform from its path.
	/// </summary>
	public void CenterChunksToPosition(Vector3 targetPos) {
		var translate = targetPos - PlayerController.MiddleTubeObject.transform.position;

    for (var j = 0; j < _PathSegments.Count; j++) {
      _PathSegments[j].position = _PathSegments[j].position + translate;
    }

		for (var i = 0; i<_chunkList.Count; i++) {
			_chunkList[i].GetComponent<Chunk>().tubeSegment.transform.position += translate;
			if (!_PathSegments.Contains(_chunkList[i].GetComponent<Chunk>().pathSegment)) _chunkList[i].GetComponent<Chunk>().pathSegment.position += translate;
			var numChildren = _chunkList[i].GetComponent<Chunk>().objectContainer.transform.childCount;

			for (var k = 0; k < numChildren; k++) {
				var child = _chunkList[i].GetComponent<Chunk>().objectContainer.transform.GetChild(k).GetComponent<TubeObject>();
        if (child != null && child.Path != null) {
          child.updateTransform();
        }
			}
		}

    PlayerController.MiddleTubeObject.updateTransform();
  }

	/// <summary>
	/// Freezes the player 3 before each TutorialPos entry, measured from the current segment's
	/// start, once within 10 of it. For an offset of 50 at start 0, the freeze triggers past 40 and
	/// targets 47. The step count then selects the key that releases the freeze.
	/// </summary>
	private void checkTutorialFreeze() {
		if (tutorialActivated) {
			var pos = PlayerController.MiddleTubeObject.PathPos;

			if (tutorialStep <= 3 && playerFreezed == false) {
				if (pos > _currentPathSegment.startPathPos + TutorialPos[tutorialStep] - 10) {
					PlayerController.TriggerFreeze(_currentPathSegment.startPathPos + TutorialPos[tutorialStep] - 3);
					playerFreezed = true;
					tutorialStep += 1;
				}
			}

			var control = false;

			if (playerFreezed) {
				if (tutorialStep == 1) {
					if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) {
						control = true;
					}
				} else if (tutorialStep == 2) {
					if (Input.GetKeyDown(KeyCode.UpArrow)) {
						control = true;
					}
				} else if (tutorialStep == 3) {
					if (Input.GetKeyDown(KeyCode.DownArrow)) {
						control = true;
					}
				} else if (tutorialStep == 4) {
					if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.UpArrow)) {
						control = true;
						// Step 4 takes any arrow key and ends the tutorial.
						tutorialActivated = false;
						playerFreezed = false;
					}
				}

				if (control) {
					PlayerController.ReleaseFreeze();
					playerFreezed = false;
				}
			}
		}
	}

	/// <summary>
	/// Started once by the end wall check; game over runs after the wait unless it already ran.
	/// </summary>
	private IEnumerator TriggerDelayedGameOver(float time, float targetTubePos) {
		yield return new WaitForSeconds(time);
		TriggerGameOver(targetTubePos);
	}

	private void TriggerGameOver(float targetTubePos) {

		// Score is the truncated PathPos × 0.05 plus both bonuses. For example, PathPos 2000,
		// bonus 40 and fast bonus 15 give 100 + 40 + 15 = 155.
		int distance = (int)(PlayerController.MiddleTubeObject.PathPos * 0.05f);
		int bonusPoints = (int)PlayerController.CurrentBonusPoints;
		int fastBonusPoints = (int)PlayerController._fastBonusPoints;
		int totalScore = distance + bonusPoints + fastBonusPoints;

		PlayerController.enabled = false;

		//Check is Highscore

		List<SaveDataManager.ScoreNamePair> topList = SaveDataManager.GetInstance().GetTopScores(1);
		// Reads the first top score, so the score list must hold at least one entry; a tie is not
		// a new highscore.
		if (topList[0].Score < totalScore) {
			GameObject.Find("GameOverObject").GetComponent<GameOverSign>().setNewHighscoreLabelVisible(true);
		} else {
			GameObject.Find("GameOverObject").GetComponent<GameOverSign>().setNewHighscoreLabelVisible(false);
		}

		//Save Score
		SaveDataManager.GetInstance().InsertScore(totalScore, distance, "Player0", _currentArea);
		//Check is new Area

		if (_currentArea > SaveDataManager.GetInstance().GetTopArea()) {
			// The top area is raised before CheckCarUnlocks and getDistanceToNewArea, so the
			// upcoming area distance counts from the area just reached.
			SaveDataManager.GetInstance().setTopArea(_currentArea);
		}

		bool newCarUnlocked = CheckCarUnlocks();

		gameOver = true;

		GameObject gameOverObject = GameObject.Find("GameOverObject");
		gameOverObject.GetComponent<GameOverSign>().setVisible(true);
		gameOverObject.GetComponent<TubeObject>().Path = PlayerController.MiddleTubeObject.Path;
		// The sign starts 3.5 behind the player, then GameOverSign.LateUpdate eases it toward
		// targetTubePos.
		gameOverObject.GetComponent<TubeObject>().PathPos = PlayerController.MiddleTubeObject.PathPos - 3.5f;
		gameOverObject.GetComponent<TubeObject>().Angle = PlayerController.MiddleTubeObject.Angle;
		gameOverObject.GetComponent<GameOverSign>().tagetPathPos = targetTubePos;
		gameOverObject.GetComponent<GameOverSign>().active = true;
		gameOverObject.GetComponent<GameOverSign>().setInfos(totalScore, fastBonusPoints, bonusPoints, distance);
		gameOverObject.GetComponent<GameOverSign>().setNewCarLabelVisible(newCarUnlocked);
		gameOverObject.GetComponent<GameOverSign>().setAreaName(DataDictionary.Shared().getAreas()[_currentArea].name);
		// Dying in the last area shows the completed layout.
		if (_currentArea != DataDictionary.Shared().getAreas().Count - 1) {
			gameOverObject.GetComponent<GameOverSign>().setMode(0);
		} else {
			gameOverObject.GetComponent<GameOverSign>().setMode(1);
		}


		// No upcoming area distance is shown once the best area is the last one.
		if (SaveDataManager.GetInstance().GetTopArea() != DataDictionary.Shared().getAreas().Count - 1) {
			gameOverObject.GetComponent<GameOverSign>().setNewAreaDistance(getDistanceToNewArea());
		}

		MainManager mainManager = FindObjectOfType<MainManager>();
		if (mainManager != null) {
			mainManager.GameOverEvent();
		}
    FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_GameEnd,0.3f,1f);
  }

	public void stopDriving() {
		intro = true;
		PlayerController.enabled = false;
	}

	/// <summary>
	/// Clearing intro lets LateUpdate run again; tube objects are refreshed before the tails are
	/// unlocked.
	/// </summary>
	public void startDriving() {
		intro = false;
		PlayerController.enabled = true;
		PlayerController.updateTubeObjects();
        PlayerController.MiddleTubeObject.updateTransform();

        var tails = FindObjectsOfType<Tail>();
		foreach (var tail in tails) {
			tail.setLockedTail(false);
		}
	}

	public Vector3 getPlayerPos() {
		return PlayerController.MiddleTubeObject.transform.position;
	}

  /// <summary>
  /// Car n unlocks when the run's area reaches n + 1, for car_1 through car_6. The method returns
  /// true if any car unlocked now; reaching area 4 for the first time unlocks car_1 to car_3.
  /// </summary>
  private bool CheckCarUnlocks() {
    bool newCarUnlocked = false;
    if (!SaveDataManager.GetInstance().IsCarUnlocked("car_1")) {
      if (_currentArea >= 2) {
        SaveDataManager.GetInstance().UnlockCar("car_1");
        newCarUnlocked = true;
      }
    }
    if (!SaveDataManager.GetInstance().IsCarUnlocked("car_2")) {
      if (_currentArea >= 3) {
        SaveDataManager.GetInstance().UnlockCar("car_2");
        newCarUnlocked = true;
      }
    }
    if (!SaveDataManager.GetInstance().IsCarUnlocked("car_3")) {
      if (_currentArea >= 4) {
        SaveDataManager.GetInstance().UnlockCar("car_3");
        newCarUnlocked = true;
      }
    }
    if (!SaveDataManager.GetInstance().IsCarUnlocked("car_4")) {
      if (_currentArea >= 5) {
        SaveDataManager.GetInstance().UnlockCar("car_4");
        newCarUnlocked = true;
      }
    }
    if (!SaveDataManager.GetInstance().IsCarUnlocked("car_5")) {
      if (_currentArea >= 6) {
        SaveDataManager.GetInstance().UnlockCar("car_5");
        newCarUnlocked = true;
      }
    }
    if (!SaveDataManager.GetInstance().IsCarUnlocked("car_6")) {
      if (_currentArea >= 7) {
        SaveDataManager.GetInstance().UnlockCar("car_6");
        newCarUnlocked = true;
      }
    }
    return newCarUnlocked;
  }
}
