/*
 * Runs the menu map. It slides the menu buttons in and out, puts a highscore marker on a curve at
 * the point that matches the best run, names the area labels, and pans the menu camera sideways
 * with the arrow keys. A score distance becomes track units, then a distance along the curve
 * through areaPositions, then a curve parameter. The component disables itself in Start, so the
 * panning in Update only runs once it is enabled again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class MapController : MonoBehaviour {

	public Camera menuCamera;
	public GameObject scoreLabel;
	public GameObject scoreLabelLine;
	public List<float> areaPositions = new List<float>();
	public AreaManager areaManager;
	public GameObject debugObject;
	public BezierCurve curve;

	public List<TextMesh> labels = new List<TextMesh>();

	public List<GameObject> AreaContainer = new List<GameObject>();

	public GameObject InfoButton;
	public GameObject PlayButton;
	public GameObject CarButton;
	public GameObject QuitButton;
	public GameObject LeaderboardButton;

	private GameObject _highscoreContainer;

	private void Start() {

		InfoButton.SetActive(true);
		PlayButton.SetActive(true);
		CarButton.SetActive(true);
		QuitButton.SetActive(true);

		_mapMovementMomentum = 0;

		// Update, including the debug marker and camera panning, does nothing until the component
		// is enabled again.
		enabled = false;

	}

	private void ButtonsOnScreen() {
		InfoButton.GetComponent<MenuObject>().enabled = true;
		PlayButton.GetComponent<MenuObject>().enabled = true;
		QuitButton.GetComponent<MenuObject>().enabled = true;
	}

	public void EntersMap() {
		// The marker is rebuilt on every entry so it always shows the current top score.
		UpdateDynamicItems();


		// The car button's MenuObject is switched on at once, while the other three wait for
		// ButtonsOnScreen.
		CarButton.GetComponent<MenuObject>().enabled = true;

		// Each button starts 200 units away from its target (Info to the left, Play and Quit to
		// the right, Car above), and MoveTo brings it back in 0.3 s.
		InfoButton.transform.position = InfoButton.GetComponent<MenuObject>().getTargetPosition() + new Vector3(-200, 0, 0);
		PlayButton.transform.position = PlayButton.GetComponent<MenuObject>().getTargetPosition() + new Vector3(200, 0, 0);
		QuitButton.transform.position = QuitButton.GetComponent<MenuObject>().getTargetPosition() + new Vector3(200, 0, 0);
		CarButton.transform.position = CarButton.GetComponent<MenuObject>().getTargetPosition() + new Vector3(0, 200, 0);

		// MenuObject's LateUpdate pins a button to its camera target, so Info, Play and Quit get
		// MenuObject back only from Info's finish callback. All three tweens last 0.3 s, so that
		// one callback covers them all.
		InfoButton.AddComponent<MoveTo>().execute(InfoButton.GetComponent<MenuObject>().getTargetPosition(), 0.3f, ButtonsOnScreen);
		PlayButton.AddComponent<MoveTo>().execute(PlayButton.GetComponent<MenuObject>().getTargetPosition(), 0.3f, null);
		QuitButton.AddComponent<MoveTo>().execute(QuitButton.GetComponent<MenuObject>().getTargetPosition(), 0.3f, null);
		CarButton.AddComponent<MoveTo>().execute(CarButton.GetComponent<MenuObject>().getTargetPosition(), 0.3f, null);
	}

	public void LeavesMap() {
		// MenuObject is switched off first so it stops pinning the buttons. The 0.5 s tweens then
		// lift all three buttons 100 units, with Quit going 400 to the right and Info 400 to the
		// left. The car button is released but not moved.
		InfoButton.GetComponent<MenuObject>().enabled = false;
		PlayButton.GetComponent<MenuObject>().enabled = false;
		CarButton.GetComponent<MenuObject>().enabled = false;
		QuitButton.GetComponent<MenuObject>().enabled = false;

		QuitButton.AddComponent<MoveTo>().execute(QuitButton.transform.position + new Vector3(400, 100, 0), 0.5f, null);
		InfoButton.AddComponent<MoveTo>().execute(InfoButton.transform.position + new Vector3(-400, 100, 0), 0.5f, null);
		PlayButton.AddComponent<MoveTo>().execute(PlayButton.transform.position + new Vector3(0, 100, 0), 0.5f, null);
	}

	private Vector3 GetRealPositionForDistance(float distance) {
		// GetPointAt takes a 0..1 parameter. For example, a distance of 50 on a curve 200 long
		// gives 0.25.
		return curve.GetPointAt(distance / curve.length);
	}

	private float GetPositionBetweenAreas(float distance) {
		// The integer part picks the area, and the fraction blends toward the next stored curve
		// distance. An area of 2.4 lands 40% of the way from areaPositions[2] to areaPositions[3],
		// so areaPositions needs an entry past the highest area reached.
		float area = DataDictionary.Shared().getAreaForDistance(distance);
		int intArea = (int)Mathf.Floor(area);
		float t = area - intArea;

		return Mathf.Lerp(areaPositions[intArea], areaPositions[intArea + 1], t);
	}

	/// <summary>
	/// Rebuilds the highscore marker for the top score and names the area labels.
	/// </summary>
	private void UpdateDynamicItems() {
		if (_highscoreContainer != null) {
			// The old marker is dropped so markers from repeated map entries do not stack.
			Destroy(_highscoreContainer);
		}
		_highscoreContainer = new GameObject("HighscoreContainer");
		_highscoreContainer.transform.parent = transform;

		// Scores keep light years; addScore takes track units, 20 to a light year.
		SaveDataManager.ScoreNamePair top = SaveDataManager.GetInstance().GetTopScores(1)[0];
		addScore(top.Distance * 20f, top.Score, top.Name);

		List<string> names = DataDictionary.Shared().getAreaNames();
		// The loop stops at the shorter list, so any extra labels keep their current text.
		for (int i = 0; i < labels.Count && i < names.Count; i++) {
			labels[i].text = names[i];
		}

		SetLatestArea(SaveDataManager.GetInstance().GetTopArea());
	}

	public void SetLatestArea(int area) {
		for(int i = 0;i < AreaContainer.Count;i++) {
			if(i < area) {
			}
		}
	}

	public Vector3 GetWorldPositionForScoreDistance(float distance) {
		// Uses the same ×20 conversion from light years to track units that UpdateDynamicItems
		// applies before calling addScore.
		return GetRealPositionForDistance(GetPositionBetweenAreas(distance * 20f));
	}

	private void addScore(float distance, int score, string name) {
		GameObject scoreEntry = Instantiate(scoreLabel);
		// The score text floats 5.1 units above the curve point, and the header goes 2.5 units
		// above that at 0.4× scale.
		scoreEntry.transform.position = GetRealPositionForDistance(GetPositionBetweenAreas(distance)) + new Vector3(0, 5.1f, 0);
		// Concatenating with an empty string turns the integer score into text.
		scoreEntry.GetComponent<TextMesh>().text = string.Empty +score;

		GameObject hsText = Instantiate(scoreLabel);
		hsText.transform.position = scoreEntry.transform.position + new Vector3(0, 2.5f, 0);
		hsText.transform.localScale *= 0.4f;
		hsText.GetComponent<TextMesh>().text = "H I G H S C O R E";

		GameObject line = Instantiate(scoreLabelLine);
		// The line is raised by 1.5 half-heights of its rendered bounds.
		line.transform.position = GetRealPositionForDistance(GetPositionBetweenAreas(distance)) + new Vector3(0, line.GetComponent<MeshRenderer>().bounds.extents.y * 1.5f, 0);

		// All three objects are parented to the container, so the single Destroy in
		// UpdateDynamicItems clears them together.
		scoreEntry.transform.parent = _highscoreContainer.transform;
		line.transform.parent = _highscoreContainer.transform;
		hsText.transform.parent = _highscoreContainer.transform;
	}

	public float debugPos;
	private float _mapMovementMomentum;
	/// <summary>
	/// x is the camera's left limit and y its right limit along the x axis.
	/// </summary>
	public Vector2 bounds = new Vector2(0, 15);

	void Update() {
		debugObject.transform.position = GetRealPositionForDistance(debugPos) + new Vector3(0, 3.1f, 0);

		if(Input.GetKey(KeyCode.LeftArrow)) {
			// Holding the key eases momentum toward 50 units/s at rate 6. At dt = 0.016 the blend
			// is 0.096, so starting from 0 the first frame reaches 4.8.
			_mapMovementMomentum = Mathf.Lerp(_mapMovementMomentum, -50, Time.deltaTime * 6);
			menuCamera.transform.position += new Vector3(_mapMovementMomentum, 0, 0) * Time.deltaTime;

			// While moving left only the left limit is checked. While coasting both limits are
			// checked, because leftover momentum can carry the camera either way.
			if(menuCamera.transform.position.x < bounds.x) menuCamera.transform.position = new Vector3(bounds.x, menuCamera.transform.position.y, menuCamera.transform.position.z);
		}
		else if(Input.GetKey(KeyCode.RightArrow)) {
			_mapMovementMomentum = Mathf.Lerp(_mapMovementMomentum, 50, Time.deltaTime * 6);
			menuCamera.transform.position += new Vector3(_mapMovementMomentum, 0, 0) * Time.deltaTime;

			if(menuCamera.transform.position.x > bounds.y) menuCamera.transform.position = new Vector3(bounds.y, menuCamera.transform.position.y, menuCamera.transform.position.z);
		} else {
			// On release, momentum decays at rate 5 and the camera coasts to a stop.
			_mapMovementMomentum = Mathf.Lerp(_mapMovementMomentum, 0, Time.deltaTime * 5);
			menuCamera.transform.position += new Vector3(_mapMovementMomentum, 0, 0) * Time.deltaTime;

			if(menuCamera.transform.position.x < bounds.x) menuCamera.transform.position = new Vector3(bounds.x, menuCamera.transform.position.y, menuCamera.transform.position.z);
			if(menuCamera.transform.position.x > bounds.y) menuCamera.transform.position = new Vector3(bounds.y, menuCamera.transform.position.y, menuCamera.transform.position.z);
		}
	}
}
