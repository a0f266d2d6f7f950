using UnityEngine;

/// <summary>
/// Plays the sound effects and fades the menu, game and end music into each other in Update.
/// </summary>
public class SoundController : MonoBehaviour {

	public AudioSource MenuMusic;
	public AudioSource GameMusic;
	public AudioSource EndMusic;
	public AudioSource EffectSource;

	public AudioClip SE_Click;
	public AudioClip SE_Reverse;
	public AudioClip SE_SelfDestruct;
	public AudioClip SE_CarHorn;
	public AudioClip SE_GameEnd;

	private float menuTarget;
	private float gameTarget;
	private float endTarget;
	private float fadeSpeed = 1f;

	/// <summary>
	/// Applies the saved mute flag and starts the menu music.
	/// </summary>
	public void init() {
		setMainVolume(SaveDataManager.GetInstance().isMuted() ? 0 : 1);
		fadeTo(1, 0, 0, 1f);
	}

	public void PlaySound(AudioClip clip, float volume, float pitch) {
		EffectSource.pitch = pitch;
		EffectSource.volume = volume;
		EffectSource.PlayOneShot(clip);
	}

	public void FadeToGame() {
		fadeTo(0, 1, 0, 1f);
	}

	public void FadeToMenu(float seconds) {
		fadeTo(1, 0, 0, seconds);
	}

	public void TriggerEndMusic() {
		fadeTo(0, 0, 1, 2f);
	}

	public bool IsPlayingEndMusic() {
		return EndMusic.isPlaying;
	}

	public void FadeOutAllMusic() {
		fadeTo(0, 0, 0, 3f);
	}

	public void setMainVolume(float volume) {
		AudioListener.volume = volume;
	}

	private void fadeTo(float menu, float game, float end, float seconds) {
		menuTarget = menu;
		gameTarget = game;
		endTarget = end;
		fadeSpeed = 1f / Mathf.Max(seconds, 0.01f);
	}

	void Update() {
		fade(MenuMusic, menuTarget);
		fade(GameMusic, gameTarget);
		fade(EndMusic, endTarget);
	}

	// A source starts when its target rises above 0 and stops once faded out.
	private void fade(AudioSource source, float target) {
		if (target > 0 && !source.isPlaying) source.Play();
		if (source.volume < target) source.volume = Mathf.Min(source.volume + Time.deltaTime * fadeSpeed, target);
		if (source.volume > target) source.volume = Mathf.Max(source.volume - Time.deltaTime * fadeSpeed, target);
		if (source.volume <= 0 && source.isPlaying) source.Stop();
	}
}
