using UnityEngine;
using System.Collections;

/// <summary>
/// BGM と SE の再生。Logo の "AudioManager" に置かれ、シーンをまたいで残る。
/// volumeBGM / volumeSE はオプションの ON(1) / OFF(0)。曲は Resources の Sounds/名前 から読む。
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager> {

	public enum FlgVal { OFF = 0, ON = 1 }

	public static int volumeBGM = (int)FlgVal.ON;
	public static int volumeSE = (int)FlgVal.ON;

	public AudioSource AttachBGMSource;
	public AudioSource AttachSESource;
	private bool isFadeOut;	// FadeOutBGM でフェードアウト中

	new void Awake () {
		if (CheckInstance()) {
			DontDestroyOnLoad(this);
			AttachBGMSource = gameObject.AddComponent<AudioSource>();
			AttachSESource = gameObject.AddComponent<AudioSource>();
		}
	}

	/// <summary>
	/// BGM を fadeTime 秒でフェードインして再生。同じ曲が流れていればそのまま (フェードアウト中なら再生し直す)。
	/// </summary>
	public void PlayBGM (string name, float fadeTime) {
		if (AttachBGMSource.isPlaying && AttachBGMSource.clip.name == name && !isFadeOut) {
			return;
		}
		StopAllCoroutines();
		isFadeOut = false;
		AttachBGMSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
		AttachBGMSource.volume = 0;
		AttachBGMSource.Play();
		StartCoroutine(FadeBGM(1, fadeTime));
	}

	/// <summary>
	/// SE を delay 秒後に一度再生。
	/// </summary>
	public void PlaySE (string name, float delay) {
		StartCoroutine(PlaySEAfter(name, delay));
	}

	/// <summary>
	/// BGM を fadeTime 秒でフェードアウトして止める。
	/// </summary>
	public void FadeOutBGM (float fadeTime) {
		StopAllCoroutines();
		isFadeOut = true;
		StartCoroutine(FadeBGM(0, fadeTime));
	}

	private IEnumerator PlaySEAfter (string name, float delay) {
		if (0 < delay) {
			yield return new WaitForSeconds(delay);
		}
		AttachSESource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name), 1);
	}

	private IEnumerator FadeBGM (float target, float fadeTime) {
		float start = AttachBGMSource.volume;
		for (float t = 0; t < fadeTime; t += Time.deltaTime) {
			AttachBGMSource.volume = Mathf.Lerp(start, target, t / fadeTime);
			yield return null;
		}
		AttachBGMSource.volume = target;
		if (target == 0) {
			AttachBGMSource.Stop();
		}
	}
}
