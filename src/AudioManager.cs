/*
 * Plays one-shot sound effects and voice-over lines through three Unity AudioSources. Each clip is
 * paired with its own volume field set in the inspector. Sounds backed by an array pick a random
 * clip on each call. Single clips go through PlayClip, which matches the clip by reference to find
 * its volume. Other scripts reach it through the static Instance set in Awake, and
 * PlayClipAfterDelay runs PlayClip later from a coroutine on this component.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it is null until this component wakes, and a second AudioManager
	/// waking later would overwrite it.
	/// </summary>
	public static AudioManager Instance;

	// AUDIO SOURCES

	public AudioSource sfxAudioSource;
	public AudioSource musicAudioSource;
	public AudioSource voiceOverAudioSource;


	// SFX

	public AudioClip[] slashSuccessClips;
	public float slashSuccessVolume;

	public AudioClip[] parryClips;
	public float parryVolume;

	public AudioClip[] smashDoorClips;
	public float smashDoorVolume;

	public AudioClip[] fireworkClips;
	public float fireworkVolume;

	public AudioClip[] enemyImpactClips;
	public float enemyImpactVolume;

	public AudioClip[] voiceOverGoodClips;
	public float voiceOverGoodVolume;
	/// <summary>
	/// Index of the previous good voice-over clip, kept so PlayVoiceOverGoodClip can avoid playing
	/// the same line twice in a row.
	/// </summary>
	public int lastVoiceOverGoodPlayed;

	public AudioClip[] voiceOverBadClips;
	public float voiceOverBadVolume;

	public AudioClip uiButtonOpen;
	public float uiButtonOpenVolume;

	public AudioClip newCostumeUnlocked;
	public float newCostumeUnlockedVolume;

	public AudioClip newHighScore;
	public float newHighScoreVolume;

	public AudioClip floorImpact;
	public float floorImpactVolume;

	public AudioClip gameplayStart;
	public float gameplayStartVolume;

	public AudioClip gameplayEnd;
	public float gameplayEndVolume;

	public AudioClip uiButtonClose;
	public float uiButtonCloseVolume;

	public AudioClip gameStart;
	public float gameStartVolume;

	public AudioClip uiPopIn;
	public float uiPopInVolume;

	public AudioClip introScream;
	public float introScreamVolume;

	void Awake()
	{
		Instance = this;
	}

	public void PlaySuccessSlashClip()
	{
		// Random.Range with int arguments excludes the upper bound, so the index is valid for any
		// non-empty array; an empty array makes the index lookup throw.
		sfxAudioSource.PlayOneShot (slashSuccessClips [Random.Range (0, slashSuccessClips.Length)], slashSuccessVolume);
	}

	public void PlayParryClip()
	{
		sfxAudioSource.PlayOneShot (parryClips [Random.Range (0, parryClips.Length)], parryVolume);
	}

	public void PlaySmashDoorClip()
	{
		sfxAudioSource.PlayOneShot (smashDoorClips [Random.Range (0, smashDoorClips.Length)], smashDoorVolume);
	}

	public void PlayFireworkClip()
	{
		sfxAudioSource.PlayOneShot (fireworkClips [Random.Range (0, fireworkClips.Length)], fireworkVolume);
	}

	public void PlayEnemyImpactClip()
	{
		sfxAudioSource.PlayOneShot (enemyImpactClips [Random.Range (0, enemyImpactClips.Length)], enemyImpactVolume);
	}

	public void PlayVoiceOverGoodClip()
	{
		int index = Random.Range (0, voiceOverGoodClips.Length);

		// A repeat of the last pick steps to the next clip and wraps to zero instead of rerolling.
		// With three clips and last = 2, a roll of 2 becomes 3 and wraps to 0. With a single clip
		// it wraps back to the same one.
		if (index == lastVoiceOverGoodPlayed) {
			index++;
			if (index >= voiceOverGoodClips.Length) {
				index = 0;
			}
		}

		voiceOverAudioSource.PlayOneShot (voiceOverGoodClips [index], voiceOverGoodVolume);
		lastVoiceOverGoodPlayed = index;
	}

	public void PlayVoiceOverBadClip()
	{
		voiceOverAudioSource.PlayOneShot (voiceOverBadClips [Random.Range (0, voiceOverBadClips.Length)], voiceOverBadVolume);
	}

	public void PlayUIButton()
	{
		PlayClip (uiButtonOpen);
	}

	public void PlayClip(AudioClip clip)
	{
		// The clip is compared by reference against each single-clip field in turn and played at
		// that field's volume. A clip that matches none of them, such as one from the arrays
		// above, plays nothing. If two fields hold the same clip, the first match wins.
		if (clip == uiButtonOpen)
			sfxAudioSource.PlayOneShot (clip, uiButtonOpenVolume);
		else if (clip == uiButtonClose)
			sfxAudioSource.PlayOneShot (clip, uiButtonCloseVolume);
		else if (clip == gameStart)
			sfxAudioSource.PlayOneShot (clip, gameStartVolume);
		else if (clip == uiPopIn)
			sfxAudioSource.PlayOneShot (clip, uiPopInVolume);
		else if (clip == newCostumeUnlocked)
			sfxAudioSource.PlayOneShot (clip, newCostumeUnlockedVolume);
		else if (clip == newHighScore)
			sfxAudioSource.PlayOneShot (clip, newHighScoreVolume);
		else if (clip == floorImpact)
			sfxAudioSource.PlayOneShot (clip, floorImpactVolume);
		else if (clip == gameplayStart)
			sfxAudioSource.PlayOneShot (clip, gameplayStartVolume);
		else if (clip == gameplayEnd)
			sfxAudioSource.PlayOneShot (clip, gameplayEndVolume);
		else if (clip == introScream)
			sfxAudioSource.PlayOneShot (clip, introScreamVolume);
	}

	public void PlayClipAfterDelay(AudioClip clip, float delay)
	{
		StartCoroutine (PlayClipAfterDelayCoroutine (clip, delay));
	}

	IEnumerator PlayClipAfterDelayCoroutine(AudioClip clip, float delay)
	{
		// Waits in scaled game time. The pending clip is dropped if this object is deactivated or
		// destroyed before the wait ends, since that stops its coroutines.
		yield return new WaitForSeconds (delay);
		PlayClip (clip);
	}


}
