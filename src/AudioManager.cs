/*
 * Plays effect and music clips loaded by name from Resources Sound/SE and Sound/BGM. Awake
 * destroys any copy that is not the singleton instance, keeps that one across scene loads, and
 * gives it two AudioSources, the looping one for music.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 効果音とBGMの再生。ローディングシーンに置き、シーンをまたいで残す
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
	AudioSource bgmSource;
	AudioSource seSource;

	void Awake()
	{
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);

		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSource = gameObject.AddComponent<AudioSource>();
	}

	// 効果音 (delay秒後)
	public void PlaySE(string seName, float delay = 0f)
	{
		if (delay > 0f)
		{
			// A positive delay waits in a coroutine, then calls PlaySE again with no delay.
			StartCoroutine(DelaySE(seName, delay));
			return;
		}
		seSource.clip = Resources.Load<AudioClip>("Sound/SE/" + seName);
		seSource.Play();
	}

	IEnumerator DelaySE(string seName, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlaySE(seName);
	}

	// BGM (valueは音量)
	public void PlayBGM(string bgmName, float value)
	{
		bgmSource.clip = Resources.Load<AudioClip>("Sound/BGM/" + bgmName);
		bgmSource.volume = value;
		bgmSource.Play();
	}
}
