/*
 * Shows the end-of-run results on a sign that sits on the tube. GameManager fills the labels
 * through the setters and picks a color scheme with setMode. It then sets active so LateUpdate
 * slides the sign along the path toward tagetPathPos. setVisible toggles the label container, the
 * TubeObject and this component together.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class GameOverSign : MonoBehaviour {

		public TextMesh TotalScoreLabel;
		public TextMesh ManeuverScoreLabel;
		public TextMesh SpeedScoreLabel;
		public TextMesh DistanceLabel;

		public TextMesh AreaTitle;
		public TextMesh UpcomingAreaLabel;
		public TextMesh NewHighscoreLabel;
		public TextMesh NewCarLabel;

		public List<TextMesh> otherLabels;

		public GameObject WhiteBG;

		/// <summary>
		/// Path position the sign eases toward each frame while active is set.
		/// </summary>
		public float tagetPathPos;

		public GameObject container;

		void Start () {
			setNewHighscoreLabelVisible(false);
		}

		public bool active;

		public void setNewHighscoreLabelVisible(bool enabled) {
			NewHighscoreLabel.gameObject.SetActive(enabled);
		}

		// Update is called once per frame
		void LateUpdate () {
			if (active) {
				// Each frame covers 3 × deltaTime of the remaining gap: a gap of 3 at deltaTime
				// 0.02 closes by 0.18.
				GetComponent<TubeObject>().PathPos = Mathf.Lerp(GetComponent<TubeObject>().PathPos, tagetPathPos, Time.deltaTime * 3.0f);
			}
		}

		public void setNewCarLabelVisible(bool visible) {
			NewCarLabel.gameObject.SetActive(visible);
		}

		public void setVisible(bool visible) {

			container.SetActive(visible);
			GetComponent<TubeObject>().enabled = visible;
			// Disabling this component also stops LateUpdate from moving the sign.
			this.enabled = visible;
		}

		public void setInfos(int score, int fastDrivingPoints, int maneuverPoints, int distance) {
				TotalScoreLabel.text = "" + score;
				ManeuverScoreLabel.text = "+ " + maneuverPoints;
				SpeedScoreLabel.text = "" + fastDrivingPoints + " +";
				DistanceLabel.text = "" + distance + " LY";
		}

		/// <summary>
		/// Mode 0 is the normal layout; any other value shows the completed layout on a white
		/// background with dark labels.
		/// </summary>
		public void setMode(int mode) {
			if (mode == 0) {
				WhiteBG.SetActive(false);
				UpcomingAreaLabel.gameObject.SetActive(true);
				TotalScoreLabel.color = new Color(0.9f,0.9f,0.9f, 1.0f);
				for (var i = 0; i < otherLabels.Count; i++) {
					otherLabels[i].color = new Color(1f, 1f, 1f, 0.6f);
				}
			} else {
				WhiteBG.SetActive(true);
				AreaTitle.text = "G A M E  C O M P L E T E D";
				UpcomingAreaLabel.gameObject.SetActive(false);
				TotalScoreLabel.color = new Color(0f, 0f, 0f, 0.8f);
				AreaTitle.color = new Color(1f, 0.05f, 0.05f, 0.7f);
				DistanceLabel.color = new Color(0f, 0f, 0f, 0.7f);
				for (var i = 0; i < otherLabels.Count; i++) {
					otherLabels[i].color = new Color(0f, 0f, 0f, 0.6f);
				}
			}
		}

		public void setAreaName(string name) {
				AreaTitle.text = name;
		}

		public void setNewAreaDistance(int distance) {
			UpcomingAreaLabel.text = "NEW AREA IN "+distance+" LY";
		}
}
