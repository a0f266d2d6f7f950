using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives the car along the tube while enabled, at the area's speed scaled by the selected car's
/// stats. Left and Right steer round the tube, Up drives fast, Down splits the car: the two
/// UberShips slide out beside the middle one and the car slows to getSlowSpeed.
/// </summary>
public class PlayerController : MonoBehaviour {

	public TubeObject MiddleTubeObject;
	public TubeObject LeftTubeObject;
	public TubeObject RightTubeObject;

	public int Lifes;
	public float CurrentBonusPoints;
	public float _fastBonusPoints;
	public float AreaSpeed = 1;
	public float sterringWheel;
	public float speedMultiplyer = 1;
	public float HealthRecharge;

	/// <summary>
	/// Track units per second at area speed 1 and overallspeed 1.
	/// </summary>
	public float BaseSpeed = 20f;

	/// <summary>
	/// Turns per second at full lock and handling 1.
	/// </summary>
	public float SteeringSpeed = 0.6f;

	/// <summary>
	/// Points of a near miss at maneuverpoints 1.
	/// </summary>
	public float NearMissPoints = 10f;

	private CarDefine _car;
	private float _split;
	private bool _freezed;
	private float _freezePos;
	private Collider _lastHit;
	private List<Collider> _brushed = new List<Collider>();

	public void reset(string carNameID) {
		_car = DataDictionary.Shared().getCarDefine(carNameID);
		Lifes = (int)_car.startLife;
		CurrentBonusPoints = 0;
		_fastBonusPoints = 0;
		HealthRecharge = 0;
		AreaSpeed = 1;
		sterringWheel = 0;
		speedMultiplyer = 1;
		_split = 0;
		_freezed = false;
		_lastHit = null;
		_brushed.Clear();
	}

	public float getBaseSpeed() {
		return BaseSpeed * AreaSpeed * _car.overallspeed;
	}

	/// <summary>
	/// The speed while split; splittingreduction 1 halves it.
	/// </summary>
	public float getSlowSpeed() {
		return getBaseSpeed() / (1f + _car.splittingreduction);
	}

	/// <summary>
	/// Puts the UberShips beside the middle car, apart by the car's splitting as far as the split
	/// has opened.
	/// </summary>
	public void updateTubeObjects() {
		float offset = _split * _car.splitting * 0.25f;
		placeBeside(LeftTubeObject, offset);
		placeBeside(RightTubeObject, -offset);
	}

	private void placeBeside(TubeObject tubeObject, float angleOffset) {
		if (tubeObject.Path != MiddleTubeObject.Path) tubeObject.Path = MiddleTubeObject.Path;
		tubeObject.PathPos = MiddleTubeObject.PathPos;
		tubeObject.Angle = MiddleTubeObject.Angle + angleOffset;
	}

	/// <summary>
	/// The car drives on up to pathPos and stops there until ReleaseFreeze.
	/// </summary>
	public void TriggerFreeze(float pathPos) {
		_freezed = true;
		_freezePos = pathPos;
	}

	public void ReleaseFreeze() {
		_freezed = false;
	}

	/// <summary>
	/// A hit costs a life; the same obstacle hits only once.
	/// </summary>
	public void HitObject(Car car, Collider collider) {
		if (isOwn(collider) || collider == _lastHit) return;
		_lastHit = collider;
		_brushed.Remove(collider);
		Lifes -= 1;
		Camera.main.GetComponent<CamFollow>().screenShake = 1f;
	}

	public void BrushObject(int brushID, Collider collider) {
		if (!isOwn(collider) && collider != _lastHit && !_brushed.Contains(collider)) _brushed.Add(collider);
	}

	/// <summary>
	/// Leaving an obstacle that was brushed and not hit is a near miss.
	/// </summary>
	public void BrushObjectExit(int brushID, Collider collider) {
		if (_brushed.Remove(collider)) CurrentBonusPoints += NearMissPoints * _car.maneuverpoints;
	}

	private bool isOwn(Collider collider) {
		for (Transform t = collider.transform; t != null; t = t.parent) {
			if (t == transform || t == LeftTubeObject.transform || t == RightTubeObject.transform) return true;
		}
		return false;
	}

	void Update() {
		float steer = 0;
		if (Input.GetKey(KeyCode.LeftArrow)) steer -= 1;
		if (Input.GetKey(KeyCode.RightArrow)) steer += 1;
		sterringWheel = Mathf.Lerp(sterringWheel, steer, Time.deltaTime * 8f * _car.handling);
		// A positive angle turns towards the camera's left, so steering right lowers it.
		MiddleTubeObject.Angle -= sterringWheel * SteeringSpeed * _car.handling * Time.deltaTime;

		bool split = Input.GetKey(KeyCode.DownArrow);
		_split = Mathf.Lerp(_split, split ? 1f : 0f, Time.deltaTime * 6f);

		float targetMultiplyer = 1f;
		if (split) {
			targetMultiplyer = getSlowSpeed() / getBaseSpeed();
		} else if (Input.GetKey(KeyCode.UpArrow)) {
			targetMultiplyer = 1f + 0.5f * _car.fastdrivingspeed;
		}
		// Moves at a fixed rate, so it settles at exactly 1 once Up is let go.
		float step = Time.deltaTime * 1.5f;
		speedMultiplyer = targetMultiplyer > speedMultiplyer ? Mathf.Min(speedMultiplyer + step, targetMultiplyer) : Mathf.Max(speedMultiplyer - step, targetMultiplyer);

		// Fast driving earns speed points and recharges a lost life every 10 s at liferegeneration 1.
		if (speedMultiplyer > 1) {
			_fastBonusPoints += Time.deltaTime * 2f * _car.fastdrivingpoints;
			HealthRecharge = Mathf.Min(HealthRecharge + Time.deltaTime * 0.1f * _car.liferegeneration, 1f);
			if (HealthRecharge >= 1 && Lifes < (int)_car.startLife) {
				Lifes += 1;
				HealthRecharge = 0;
			}
		}

		float pathPos = MiddleTubeObject.PathPos + getBaseSpeed() * speedMultiplyer * Time.deltaTime;
		if (_freezed) pathPos = Mathf.Min(pathPos, Mathf.Max(_freezePos, MiddleTubeObject.PathPos));
		MiddleTubeObject.PathPos = pathPos;

		updateTubeObjects();
	}
}
