using UnityEngine;
using System.Collections;

/// <summary>
/// The one audio manager: music, effects and the in-game loop, following the saved sound settings.
/// Scene 0 holds it, and the saved settings hold from the first frame.
/// </summary>
public class static_audiomanager : MonoBehaviour {

	private const string SOUNDS = "Sounds/Latest/";

	private static static_audiomanager _instance;

	private AudioSource _bgm;
	private AudioSource _sfx;
	private AudioSource _ingame;
	private IEnumerator _bgmFade;

	/// <summary>
	/// The scene's audio manager.
	/// </summary>
	public static static_audiomanager getInstance {
		get {
			return _instance;
		}
	}

	void Awake() {
		_instance = this;
		_bgm = gameObject.AddComponent<AudioSource>();
		_bgm.loop = true;
		_sfx = gameObject.AddComponent<AudioSource>();
		_ingame = gameObject.AddComponent<AudioSource>();
		_ingame.loop = true;
	}

	#region Music

	public void play_bgm(string path) {
		_bgm.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		_bgm.volume = 1f;
		if (BgmOn()) {
			_bgm.Play();
		}
	}

	public void stop_bgm() {
		_bgm.Stop();
	}

	public void resume_bgm() {
		if (!_bgm.isPlaying) {
			_bgm.Play();
		}
	}

	/// <summary>
	/// Moves the music's volume to the given one over the given seconds.
	/// </summary>
	public void InterpolateBgmVolume(float to, float time) {
		if (_bgmFade != null) {
			StopCoroutine(_bgmFade);
		}
		_bgmFade = FadeBgm(to, time);
		StartCoroutine(_bgmFade);
	}

	#endregion

	#region Effects

	public void play_sfx(SFX sfx) {
		PlayEffect(sfx.ToString());
	}

	public void PlayBtnSound() {
		play_sfx(SFX.BUTTONS);
	}

	public void PlayWin() {
		PlayEffect("WIN");
	}

	public void PlayLoading() {
		PlayEffect("LOADING");
	}

	public void PlayPostIt() {
		PlayEffect("POST_IT");
	}

	/// <summary>
	/// The looping in-game sound, an effect.
	/// </summary>
	public void PlayIngameSFX(float volume) {
		_ingame.clip = Resources.Load(SOUNDS + "INGAME", typeof(AudioClip)) as AudioClip;
		_ingame.volume = volume;
		if (SfxOn()) {
			_ingame.Play();
		}
	}

	public void StopIngameSFX() {
		_ingame.Stop();
	}

	#endregion

	#region Private methods

	private void PlayEffect(string name) {
		if (SfxOn()) {
			_sfx.clip = Resources.Load(SOUNDS + name, typeof(AudioClip)) as AudioClip;
			_sfx.Play();
		}
	}

	private bool SfxOn() {
		return SavedDataManager.SoundStatus(SavedDataManager.SFX_KEY);
	}

	private bool BgmOn() {
		return SavedDataManager.SoundStatus(SavedDataManager.BGM_KEY);
	}

	private IEnumerator FadeBgm(float to, float time) {
		float from = _bgm.volume;
		for (float t = 0f; t < time; t += Time.deltaTime) {
			_bgm.volume = from + (to - from) * t / time;
			yield return null;
		}
		_bgm.volume = to;
	}

	#endregion
}
