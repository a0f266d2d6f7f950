using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the cars of Data/cars one at a time. While enabled during selection, Left and Right
/// browse them; a locked car shows how to unlock it.
/// </summary>
public class CarContainerController : MonoBehaviour {

	// The model of car_n at index n.
	public List<GameObject> CarModels = new List<GameObject>();

	public TextMesh NameLabel;
	public TextMesh Effect0Label;
	public TextMesh Effect1Label;
	public TextMesh UnlockLabel;

	private int shownCar;

	public void setSelectedCar(string nameID) {
		showCar(carNumber(nameID));
	}

	public void willEnterSelectionMode() {
		showCar(shownCar);
	}

	public void SetSelectionMode(bool on) {
		NameLabel.gameObject.SetActive(on);
		Effect0Label.gameObject.SetActive(on);
		Effect1Label.gameObject.SetActive(on);
		UnlockLabel.gameObject.SetActive(on && !SaveDataManager.GetInstance().IsCarUnlocked("car_" + shownCar));
	}

	/// <summary>
	/// The number n of the shown car "car_n" when it is unlocked, else -1.
	/// </summary>
	public int GetValidSelection() {
		return SaveDataManager.GetInstance().IsCarUnlocked("car_" + shownCar) ? shownCar : -1;
	}

	/// <summary>
	/// Back to the saved car.
	/// </summary>
	public void ResetSelection() {
		setSelectedCar(SaveDataManager.GetInstance().GetSelectedCar());
	}

	void Update() {
		int count = DataDictionary.Shared().carDefines.Count;
		if (Input.GetKeyDown(KeyCode.LeftArrow)) {
			showCar((shownCar + count - 1) % count);
		} else if (Input.GetKeyDown(KeyCode.RightArrow)) {
			showCar((shownCar + 1) % count);
		}
	}

	private int carNumber(string nameID) {
		return int.Parse(nameID.Substring("car_".Length));
	}

	private void showCar(int number) {
		shownCar = number;
		for (int i = 0; i < CarModels.Count; i++) {
			CarModels[i].SetActive(i == number);
		}

		CarDefine car = DataDictionary.Shared().getCarDefine("car_" + number);
		bool locked = !SaveDataManager.GetInstance().IsCarUnlocked(car.nameID);
		NameLabel.text = car.name;
		Effect0Label.text = car.effect_0;
		Effect1Label.text = car.effect_1;
		UnlockLabel.text = car.unlock;
		UnlockLabel.gameObject.SetActive(locked && NameLabel.gameObject.activeSelf);
	}
}
