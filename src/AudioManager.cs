/*
 * Keeps one persistent audio object, registered as GameDataSingleton.audioManager, that plays
 * clips on temporary GameObjects and controls background music. The mute flag is set by StopMusic
 * and PauseMusic and cleared by PlayMusic; other classes read it through AudioMute. Each music
 * call stops all coroutines before starting a fade, so only one fade runs at a time. Fades and
 * instant changes also set the global AudioListener.volume to 0 or 1, so muting the music silences
 * every sound, including clips from Play. SceneNeedsMute applies that silence again when asked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public AudioSource sourceMusic;
	/// <summary>
	/// The target music volume, applied in Awake, in instant PlayMusic and at the end of fadeIn.
	/// </summary>
	public float sourceMusicVolume;

	[Range(0, 10)]public float fadeOutTotalTime = 0.5f;
	[Range(0, 10)]public float fadeInTotalTime = 3f;
	/// <summary>
	/// A fade step used per frame while Time.timeScale is 0, when deltaTime would stay at 0 and the
	/// fade would never finish. Example: a 3 s fade-in with 0.02 per frame takes 150 frames.
	/// </summary>
	[Range(0, 10)]public float manualGainTTime = 0.02f;

	private bool sourceMusicBegan = false;
	private bool mute = false;

	/// <summary>
	/// A second manager meeting an already registered one destroys its own GameObject and returns
	/// before registering, so the first instance stays in place.
	/// </summary>
	private void Awake()
	{
		if(GameDataSingleton.GetInstance.audioManager != null && GameDataSingleton.GetInstance.audioManager != this)
		{
			Destroy(this.gameObject);
			return;
		}

		if(sourceMusic == null)
		{
			sourceMusic = GetComponent<AudioSource> ();
		}

		sourceMusic.volume = sourceMusicVolume;

		GameDataSingleton.GetInstance.audioManager = this;
	}

	private void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	//public sonido
	public AudioSource Play(AudioClip clip, Transform emitter, bool loop = false)
	{
		return Play (clip, emitter, 1.0f, 1.0f, loop);
	}

	public AudioSource Play(AudioClip clip, Transform emitter, float volume, bool loop = false)
	{
		return Play (clip, emitter, volume, 1.0f, loop);
	}

	/// <summary>
	/// The sound object is parented to the emitter, so it follows it. A non-looping sound is
	/// destroyed after clip.length seconds, while a looping one is never destroyed here and stays
	/// the caller's to clean up through the returned source.
	/// </summary>
	public AudioSource Play(AudioClip clip, Transform emitter, float volume, float pitch, bool loop = false)
	{
			//Object audio source
			GameObject soundGameObject = new GameObject ("Audio: " + clip.name);
			soundGameObject.transform.position = emitter.position;
			soundGameObject.transform.parent = emitter;

			AudioSource audioSource = soundGameObject.AddComponent <AudioSource>();

			audioSource.clip = clip;

			audioSource.volume = volume;
			audioSource.pitch = pitch;

			if(loop) 
			{
				audioSource.loop = loop;
			} 
			else 
			{
				Destroy (soundGameObject, clip.length);
			}

			audioSource.Play ();

			return audioSource;
	}

	public AudioSource Play(AudioClip clip, Vector3 point, bool loop = false)
	{
		return Play (clip, point, 1.0f, 1.0f, loop);
	}

	public AudioSource Play(AudioClip clip, Vector3 point, float volume, bool loop = false)
	{
		return Play (clip, point, volume, 1.0f, loop);
	}

	/// <summary>
	/// Same as the emitter version, but the sound is placed at a fixed world point with no parent.
	/// </summary>
	public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch, bool loop = false)
	{
			GameObject soundGameObject = new GameObject ("Audio: " + clip.name);
			soundGameObject.transform.position = point;

			AudioSource audioSource = soundGameObject.AddComponent <AudioSource>();

			audioSource.clip = clip;

			audioSource.volume = volume;
			audioSource.pitch = pitch;

			if(loop) 
			{
				audioSource.loop = loop;
			} 
			else 
			{
				Destroy(soundGameObject, clip.length);
			}

			audioSource.Play ();

			return audioSource;
	}

	private void DisableAudioListener()
	{
		AudioListener.volume = 0;
	}

	private void EnableAudioListener()
	{
		AudioListener.volume = 1;
	}

	/// <summary>
	/// Does nothing when music is not muted.
	/// </summary>
	public void SceneNeedsMute()
	{
		if(mute)
		{
			DisableAudioListener();
		}
	}

	
	/// <summary>
	/// A second call while already muted does nothing. When instant, the listener volume is zeroed
	/// and the music stopped at once; otherwise fadeOut does both at the end of the fade.
	/// </summary>
	public void StopMusic(bool instant = false)
	{
		if(!mute)
		{
			mute = true;
			
			StopAllCoroutines();
			
			if(instant)
			{
				DisableAudioListener();
				sourceMusic.Stop();
			}
			else
			{
				StartCoroutine(fadeOut(sourceMusic, true));
			}
		}	
	}

	/// <summary>
	/// Same flow as StopMusic, but the source is paused instead of stopped.
	/// </summary>
	public void PauseMusic(bool instant = false)
	{
		if(!mute)
		{
			mute = true;
			
			StopAllCoroutines();
			
			if(instant)
			{
				DisableAudioListener();
				sourceMusic.Pause();
			}
			else
			{
				StartCoroutine(fadeOut(sourceMusic, false));
			}
		}	
	}

	/// <summary>
	/// Runs the same steps whether or not mute was set, so calling it while music already plays
	/// cancels any fade and calls Play on the source again.
	/// </summary>
	public void PlayMusic(bool instant = false)
	{
		if(mute)
		{
			mute = false;
			
			StopAllCoroutines();
			
			if(instant)
			{
				EnableAudioListener();
				sourceMusic.volume = sourceMusicVolume;
				sourceMusic.Play();
			}
			else
			{
				StartCoroutine(fadeIn(sourceMusic));
			}
		}
		else
		{
			mute = false;
			
			StopAllCoroutines();
			
			if(instant)
			{
				EnableAudioListener();
				sourceMusic.volume = sourceMusicVolume;
				sourceMusic.Play();
			}
			else
			{
				StartCoroutine(fadeIn(sourceMusic));
			}
		}
	}
	
	/// <summary>
	/// Volume rises linearly from 0 to sourceMusicVolume. Example: with fadeInTotalTime 3 and a
	/// target of 0.6, the volume is 0.3 after 1.5 s. The listener is re-enabled at the start so the
	/// fade is heard.
	/// </summary>
	IEnumerator fadeIn(AudioSource audioSource)
	{
		float currentTransitionTime = 0;
		bool finished = false;
			
		float finalVolume = sourceMusicVolume;
		
		audioSource.volume = 0;
		audioSource.Play();
		EnableAudioListener();
		while(!finished)
		{
			float currentTimeEvaluate = currentTransitionTime/fadeInTotalTime;
			
			if(currentTimeEvaluate >= 1)
			{
				finished = true;
				audioSource.volume = finalVolume;
			}
			else
			{
				audioSource.volume = (currentTimeEvaluate) * finalVolume;
				if(Time.timeScale == 0)
				{
					currentTransitionTime += manualGainTTime;
				}
				else
				{
					currentTransitionTime += Time.deltaTime;
				}
				yield return 0;
			}
		}
	}
		  
	/// <summary>
	/// Volume falls linearly from its current value, and the listener is zeroed only at the end so
	/// the fade stays audible. Example: from 0.6 over 0.5 s, the volume is 0.3 at 0.25 s.
	/// </summary>
	IEnumerator fadeOut(AudioSource audioSource, bool stopIt)
	{
		float currentTransitionTime = 0;
		bool finished = false;
		
		float initialVolume = audioSource.volume;
		
		while(!finished)
		{
			float currentTimeEvaluate = currentTransitionTime/fadeOutTotalTime;
			
			if(currentTimeEvaluate >= 1)
			{
				finished = true;
				audioSource.volume = 0;
				if(stopIt)
				{
					audioSource.Stop();
				}
				else
				{
					audioSource.Pause();
				}
				DisableAudioListener();
			}
			else
			{
				audioSource.volume = (initialVolume) - (currentTimeEvaluate*(initialVolume));
				if(Time.timeScale == 0)
				{
					currentTransitionTime += manualGainTTime;
				}
				else
				{
					currentTransitionTime += Time.deltaTime;
				}
				yield return 0;
			}
		}
	}

	public bool SourceMusicBegan{
		get{return sourceMusicBegan;}
		set{sourceMusicBegan = value;}
	}

	public bool AudioMute{
		get{return mute;}
	}

	/// <summary>
	/// Returns true only when it resumes music, which needs mute set and stopIt false. Otherwise it
	/// stops or pauses and returns false; if mute is already set, that call does nothing.
	/// </summary>
	public bool SwitchOnOffMusic(bool stopIt, bool instant)
	{
		if(mute && !stopIt)
		{
			PlayMusic(instant);
			return true;
		}
		else
		{
			if(stopIt)
			{
				StopMusic(instant);
			}
			else
			{
				PauseMusic(instant);
			}
			return false;
		}
	}

	/// <summary>
	/// The off sprite is shown while muted, the on sprite otherwise.
	/// </summary>
	public void SwitchSoundSprites(GameObject spriteOn, GameObject spriteOff)
	{
		if(mute)
		{
			spriteOn.SetActive(false);
			spriteOff.SetActive(true);
		}
		else
		{
			spriteOn.SetActive(true);
			spriteOff.SetActive(false);
		}
	}
}
