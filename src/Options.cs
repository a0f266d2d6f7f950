/*
 * Toggles audio muting with the M key. The state is loaded from save data at start, then flipped
 * and saved on each press. Each press also sets SoundController's main volume and updates the
 * label, which pops to 1.5× and shrinks back.
 */
using UnityEngine;

public class Options : MonoBehaviour {

    public TextMesh muteLabel;

    private bool muted;

    private float originalScale;

	void Start () {
		muted = SaveDataManager.GetInstance().isMuted();
        // Only the x scale is read, and it is applied to all three axes, so after the first press
        // the label's scale is uniform.
        originalScale = muteLabel.transform.localScale.x;

        if (muted) {
            muteLabel.text = "UNMUTE AUDIO <M>";
        }
	}
	
	void Update () {
        if (Input.GetKeyDown(KeyCode.M)) {
            muted = !muted;

            SaveDataManager.GetInstance().setMuted(muted);

            if (muted) {
                muteLabel.text = "UNMUTE AUDIO <M>";
                FindObjectOfType<SoundController>().setMainVolume(0);
            } else {
                muteLabel.text = "MUTE AUDIO <M>";
                FindObjectOfType<SoundController>().setMainVolume(1);
            }
            muteLabel.transform.localScale = new Vector3(originalScale, originalScale, originalScale) * 1.5f;
            // ScaleTo eases the label back to its original size over 0.5 s.
            muteLabel.gameObject.AddComponent<ScaleTo>().execute(new Vector3(originalScale, originalScale, originalScale), 0.5f, null);
        }
    }
}
