/*
 * Plays game audio through one AudioSource per category string, with categorySource,
 * categoryVolume and categoryMuted kept as parallel dictionaries keyed by the same category.
 * Sources are made on first use by FindOrCreateSource under a persistent "AudioObjects" parent
 * that LoadContent creates, and temporary clones for looping, delayed, pitched or randomized
 * sounds are parented there too. Sound events come from VelrilixSoundData banks and clips load
 * asynchronously through ResourceHelper, so every play finishes inside a callback. Music changes
 * swap the BGM source, and crossfades are BPAudioClip entries that Update advances each frame and
 * drops once they are complete. Options maps three mute layers stored in PlayerPrefs onto the
 * categories.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BPAudioManager : BaseController
{
	public const string DefaultAmbientStreamLabel = "stream";
	/// <summary>
	/// Sentinel for "use the default" in fadeDuration and priority parameters, so a caller that
	/// passes -1 gets the default value.
	/// </summary>
	public const int Unset = -1;

	public class Category
	{
		public const string SFX = "sound_effects";
		public const string AmbientMenu = "ambient_menu";
		public const string AmbientGame = "ambient_game";
		public const string BingoCaller = "bingo_caller";
		public const string BGM = "background_music";
	}

	public Options options;
	public float globalVolume = 1;
	public bool globalMute = false;

	public string currentMusicPath;

	// Crossfade
	public float DefaultCrossfadeDuration = 2;
	// Priority
	public int DefaultSourcePriority = 128;
	public int BGMSourcePriority = 200;
	public int AmbientSourcePriority = 100;

	private GameObject audioParent;

	/// <summary>
	/// The source's real volume is always the stored category volume times globalVolume, and
	/// SetGlobalVolume and SetGlobaleMute index categoryVolume and categoryMuted for every key
	/// here, so each source key needs entries in both of them.
	/// </summary>
	Dictionary<string, AudioSource> categorySource = new Dictionary<string, AudioSource>();
	Dictionary<string, float> categoryVolume = new Dictionary<string, float>();
	Dictionary<string, bool> categoryMuted = new Dictionary<string, bool>();

	/// <summary>
	/// BGM is seeded here because SetBackgroundMusic reads categoryVolume and categoryMuted for BGM
	/// even when it builds the first music source with NewSource, which does not fill these
	/// dictionaries.
	/// </summary>
	public BPAudioManager()
	{
		// Initial settings
		categoryVolume[BPAudioManager.Category.BGM] = 1;
		categoryMuted[BPAudioManager.Category.BGM] = false;
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void LoadContent()
	{
		// Kept alive across scene loads; StopAudio finds clones by name among its children.
		audioParent = new GameObject("AudioObjects");
		DontDestroyOnLoad(audioParent);

		// The Options constructor calls SetCategoryMuted, which creates category sources, so
		// audioParent must already exist here or those sources would have no parent.
		options = new Options(this);

		base.LoadContent();
	}

	public override void Update ()
	{
		base.Update ();
		// Walks backwards so that RemoveAt does not shift an entry that has not been updated yet.
		for( int i = fadingAudio.Count - 1; i >= 0; i-- )
		{
			fadingAudio[i].Update();
			if( fadingAudio[i].IsComplete() )
			{
				fadingAudio.RemoveAt(i);
			}
		}
	}

	//
	// SOUND EVENTS
	//

	public void PlayAudio(string key, 
	                      string soundBankKey,
	                      string prependTag = "",
	                      string category = Category.SFX,
	                      bool forceAdd = false,
	                      bool allowStopping = false,
						  OverrideSoundConfig soundConfig = null)
	{
		// Only BGM and SFX are checked against the environment switches here; ambient and caller
		// categories pass this check.
		if( ( !VelrilixEnvironment<BingoEnvironment>.Instance.MusicEnabled && category == BPAudioManager.Category.BGM) ||
		    ( !VelrilixEnvironment<BingoEnvironment>.Instance.SoundEnabled && category == BPAudioManager.Category.SFX) )
		{
			return;
		}

		// Don't allow this to be dynamically updated, in general this is intentional.
		forceAdd = false;
		// CategoryMuted creates the category's source if it is missing, which makes the
		// categorySource[category] lookup further down succeed.
		if( CategoryMuted(category) || string.IsNullOrEmpty(soundBankKey) || string.IsNullOrEmpty(key))
		{
			return;
		}

		VelrilixSoundBank soundBank = null;
		VelrilixSoundEvent soundEvent = null;
		VelrilixSound soundToPlay = null;

		if( VelrilixSoundData.SoundBanks.ContainsKey(soundBankKey))
			soundBank = VelrilixSoundData.SoundBanks[soundBankKey];

		if( soundBank == null )
		{
			if( forceAdd )
			{
				VelrilixSoundData.SoundBanks.Add(soundBankKey, new VelrilixSoundBank(soundBankKey));
				soundBank = VelrilixSoundData.SoundBanks[soundBankKey];
				VelrilixSoundData.DirtyEditor();
			}
			else
			{
				return;
			}
		}

		// The tagged key is tried first, for example prependTag "win" and key "ding" give
		// "win_ding"; if it is not found, the plain "ding" is looked up below.
		if( !string.IsNullOrEmpty(prependTag) )
		{
			string taggedEventKey = prependTag + "_" + key;

			if( soundBank.soundEvents.ContainsKey(taggedEventKey) )
				soundEvent = soundBank.soundEvents[taggedEventKey];

			if( soundEvent == null && forceAdd )
			{
				soundBank.soundEvents.Add(taggedEventKey, new VelrilixSoundEvent(taggedEventKey));
				soundEvent = soundBank.soundEvents[taggedEventKey];
				VelrilixSoundData.DirtyEditor();
			}
		}

		if( soundEvent == null && soundBank.soundEvents.ContainsKey(key) )
			soundEvent = soundBank.soundEvents[key];

		if( soundEvent == null )
		{
			if( forceAdd )
			{
				soundBank.soundEvents.Add(key, new VelrilixSoundEvent(key));
				soundEvent = soundBank.soundEvents[key];
				VelrilixSoundData.DirtyEditor();
			}
			else
			{
				return;
			}
		}

		// Could be empty if the dev hasn't filled it out yet (it might already exist from playing stop sounds it doesn't want)
		if( soundEvent.sounds.Count == 0 )
			return;

		// Create an override
		if( soundConfig != null )
		{
			// The override config is applied to a new event built from the stored one, not to the
			// event object held in the bank.
			soundEvent = new VelrilixSoundEvent(soundEvent);
			soundConfig.ApplyToSoundEvent(soundEvent);
		}
		// play the audio
		soundToPlay = soundEvent.sounds[UnityEngine.Random.Range(0, soundEvent.sounds.Count)];
		// Captured before the asynchronous load; the callback may point this variable at a clone
		// instead.
		AudioSource source = categorySource[category];

		ResourceHelper.LoadAudioClip(soundToPlay.audioPath, (success, clip) => 
		{
			if (clip != null )
			{
				// Per-sound and per-event volumes multiply, e.g. 0.5 * 0.8 = 0.4; PlayOneShot
				// scales that by the category source's volume, while the clone path below sets it
				// as the clone's volume directly.
				float volume = soundToPlay.volume * soundEvent.volume;

				// The shared source's PlayOneShot is used only when nothing needs per-instance
				// control; otherwise a clone of the category source carries its own clip, loop,
				// pitch and delay.
				if( !allowStopping && 
				    !soundEvent.loops && 
				    !soundToPlay.useRandomPitch &&
				    soundEvent.delay <= 0)
				{
					source.PlayOneShot(clip, volume);
				}
				else
				{
					GameObject gobj = (GameObject) GameObject.Instantiate(source.gameObject);
					DontDestroyOnLoad (gobj);
					// Named "bank_key" so StopAudio can find and destroy this instance.
					gobj.name = GetSoundKey(key, soundBankKey);
					gobj.transform.parent = audioParent.transform;
					gobj.transform.position = Vector3.zero;
					source = gobj.GetComponent<AudioSource>();
					source.clip = clip;
					source.loop = soundEvent.loops;
					source.volume = volume;
					if( soundToPlay.useRandomPitch )
					{
						source.pitch = UnityEngine.Random.Range(soundToPlay.pitchMin, soundToPlay.pitchMax);
					}
					else
					{
						source.pitch = 1f;
					}

					float delay = soundEvent.delay;
					source.PlayDelayed(delay);
					// Non-looping clones remove themselves after clip length plus delay plus one
					// second, e.g. 2 + 0.5 + 1 = 3.5 s; looping clones remain until StopAudio
					// destroys them.
					if( !soundEvent.loops )
						Destroy(gobj, clip.length + delay + 1);
				}
			}
		},false);
	}

	public void StopAudio(string key,
	                      string soundBankKey,
						  string category = Category.SFX)
	{
		// Only clones from PlayAudio carry this name, so sounds played through PlayOneShot cannot
		// be stopped here. Every matching child is destroyed, walking backwards over the children.
		string audioKey = GetSoundKey(key, soundBankKey);

		for (int i = audioParent.transform.childCount - 1; i >= 0; --i )
		{
			GameObject child = audioParent.transform.GetChild(i).gameObject;
			if( child.name == audioKey)
			{
				Destroy(child);
			}
		}
	}

	private string GetSoundKey(string key, string soundBankKey)
	{
		// Bank "ui" and key "click" give "ui_click".
		return soundBankKey + "_" + key;
	}

	//
	// SOUND
	//
	
	public void PlaySound(string resourcePath, string category = Category.SFX, SoundRandomizer randomizer=null)
	{
		// Checking the mute state before loading avoids loading a clip that would not be heard.
		if( !CategoryMuted(category) )
		{
			_PlaySoundAtPath(resourcePath, category, randomizer);
		}
	}

	public void PlaySound(AudioClip clip, string category = Category.SFX, SoundRandomizer randomizer=null)
	{
		if( !CategoryMuted(category) )
		{
			_PlaySound(categorySource[category], clip, randomizer);
		}
	}

	public void PlayRandomSound(List<string> resourcePaths, string category = Category.SFX, SoundRandomizer randomizer=null)
	{
		// Returning early matters because Random.Range(0, 0) returns 0 and the index would then be
		// out of range.
		if( resourcePaths.Count == 0 )
			return;

		if( !CategoryMuted(category) )
		{
			_PlaySoundAtPath(resourcePaths[UnityEngine.Random.Range(0, resourcePaths.Count)], category, randomizer);
		}
	}

	public void PlayRandomSound(List<AudioClip> clips, string category = Category.SFX, SoundRandomizer randomizer=null)
	{
		if( clips.Count == 0 )
			return;

		if( !CategoryMuted(category) )
		{
			_PlaySound(categorySource[category], clips[UnityEngine.Random.Range(0, clips.Count)], randomizer);
		}
	}

	//
	// INTERNAL:
	//

	private void _PlaySoundAtPath(string resourcePath, string category, SoundRandomizer randomizer)
	{
		// The clip plays only if the load returns one; otherwise the path is logged.
		ResourceHelper.LoadAudioClip(resourcePath, (success, clip) => 
		{
			if(clip)
			{
				_PlaySound(categorySource[category], clip, randomizer);
			}
			else
			{
				VelrilixDebug.Log ("BPAudioManager::DoPlaySound: couldn't find asset: " + resourcePath);
			}
		},false);
	}

	private void _PlaySound(AudioSource source, AudioClip clip, SoundRandomizer randomizer)
	{
		// This check applies to every category that reaches it, including ambient streams, unlike
		// PlayAudio, which checks only BGM and SFX.
		if( !VelrilixEnvironment<BingoEnvironment>.Instance.SoundEnabled ) { return; }

		if( randomizer != null )
		{
			// copy the audio source's settings, with some random variance
			GameObject gobj = (GameObject) GameObject.Instantiate(source.gameObject);
			DontDestroyOnLoad (gobj);
			gobj.transform.parent = audioParent.transform;
			gobj.transform.position = Vector3.zero;
			source = gobj.GetComponent<AudioSource>();
			source.clip = clip;
			source.loop = false;
			
			// Volume and pitch vary around 1 rather than around the category volume; e.g.
			// volumeDown 0.2 and volumeUp 0.1 give a volume between 0.8 and 1.1, and pitchDown 0.1
			// and pitchUp 0.1 give a pitch between 0.9 and 1.1. Pan ranges from -panLeft to
			// panRight.
			source.volume = 1 + UnityEngine.Random.Range(-randomizer.volumeDown, randomizer.volumeUp);
			source.pitch = 1 + UnityEngine.Random.Range(-randomizer.pitchDown, randomizer.pitchUp);
			source.panStereo = UnityEngine.Random.Range(-randomizer.panLeft, randomizer.panRight);
			float delay = UnityEngine.Random.Range(0, randomizer.delay);
			
			source.PlayDelayed(delay);
			
			// delete game object with sound component after it has played
			Destroy(gobj, clip.length + delay + 1);
		}
		else
		{
			// Without a randomizer the clip plays on the shared category source at that source's
			// volume.
			source.PlayOneShot(clip);
		}
	}
	
	//
	// MUSIC
	//

	public void SetBackgroundMusic(string resourcePath, bool crossfade = true, float fadeDuration = Unset)
	{
		if( !VelrilixEnvironment<BingoEnvironment>.Instance.MusicEnabled )
			return;

		// currentMusicPath is set before the clip loads, so after a failed load, calling again
		// with the same path still returns here.
		if( currentMusicPath == resourcePath )
			return;

		currentMusicPath = resourcePath;

		// A negative duration other than -1 is kept as given.
		if( fadeDuration == Unset )
			fadeDuration = DefaultCrossfadeDuration;

		AudioSource newSource = null;

		// Current background music
		if( categorySource.ContainsKey(BPAudioManager.Category.BGM) )
		{
			// The old BGM source is cloned so the new music keeps its settings, and the clone is
			// stopped before its new clip is assigned. The old source either fades out and is
			// destroyed by its BPAudioClip, or is destroyed at once.
			AudioSource bgmSource = categorySource[BPAudioManager.Category.BGM];
			GameObject gobj = (GameObject) GameObject.Instantiate(bgmSource.gameObject);
			DontDestroyOnLoad(gobj);
			gobj.transform.parent = audioParent.transform;
			gobj.transform.position = Vector3.zero;
			gobj.name = bgmSource.gameObject.name;
			newSource = gobj.GetComponent<AudioSource>();
			newSource.Stop();
			
			if(crossfade)
			{
				BPAudioClip bpAudioClip = new BPAudioClip(bgmSource);
				bpAudioClip.FadeOut(fadeDuration);
				fadingAudio.Add(bpAudioClip);
			}
			else
			{
				Destroy(bgmSource.gameObject);
			}
			
			categorySource.Remove(BPAudioManager.Category.BGM);
		}
		// get and create the new music
		ResourceHelper.LoadAudioClip(resourcePath, (success, clip) => 
		{ 
			if( clip != null )
			{
				if( newSource == null )
				{
					// First music of the session: no old source to clone, so a fresh one is built
					// with BGMSourcePriority.
					newSource = NewSource(BPAudioManager.Category.BGM, BGMSourcePriority);
				}
				
				newSource.volume = categoryVolume[BPAudioManager.Category.BGM] * globalVolume;
				newSource.mute = categoryMuted[BPAudioManager.Category.BGM] || globalMute;
				newSource.loop = true;
				newSource.clip = clip;
				newSource.Play();
				
				categorySource[BPAudioManager.Category.BGM] = newSource;
				
				// FadeIn records the volume just computed as its target and starts the source at
				// 0.
				if(crossfade)
				{
					BPAudioClip bpAudioClip = new BPAudioClip(newSource);
					bpAudioClip.FadeIn(fadeDuration);
					fadingAudio.Add(bpAudioClip);
				}
			}
			else
			{
				VelrilixDebug.LogWarning ("BPAudioManager::SetBackgroundMusic: couldn't find asset: " + resourcePath);
				// On failure the prepared AudioSource component is destroyed, and BGM stays
				// missing from categorySource until a later call loads music.
				Destroy(newSource);
			}
		}, false);
	}

	//
	// AMBIENT SOUNDS
	//

	public AmbientStream NewAmbientStream(List<string> resources,
	                                      float minInterval,
	                                      float maxInterval,
	                                      string category,
	                                      string label = DefaultAmbientStreamLabel,
	                                      SoundRandomizer randomizer=null)
	{
		// Creates a new AmbientStream object on the categorySource
		AmbientStream stream = _PrepareStream(minInterval, maxInterval, category, label, randomizer);
		// Sounds are added before Play so that the stream has something to play when it starts.
		stream.AddSounds(resources);
		stream.Play();

		return stream;
	}

	public AmbientStream NewAmbientStream(List<AudioClip> clips,
	                                      float minInterval,
	                                      float maxInterval,
	                                      string category,
	                                      string label = DefaultAmbientStreamLabel,
	                                      SoundRandomizer randomizer=null)
	{
		// Creates a new AmbientStream object on the categorySource
		AmbientStream stream = _PrepareStream(minInterval, maxInterval, category, label, randomizer);
		stream.AddSounds(clips);
		stream.Play();
		
		return stream;
	}

	public AmbientStream NewAmbientStreamForPath(string directoryPath,
	                                             float minInterval,
	                                             float maxInterval,
	                                             string category,
	                                             string label = DefaultAmbientStreamLabel,
	                                             SoundRandomizer randomizer=null)
	{
		// Creates a new AmbientStream object on the categorySource
		AmbientStream stream = _PrepareStream(minInterval, maxInterval, category, label, randomizer);
		stream.AddSoundsAtPath(directoryPath);
		stream.Play();
		
		return stream;
	}

	public void StopAllAmbientStreams(string category)
	{
		// This creates the category source if it does not exist yet, in which case there are no
		// streams to stop.
		AudioSource source = FindOrCreateSource(category, AmbientSourcePriority);
		AmbientStream[] streams = source.gameObject.GetComponents<AmbientStream>();
		foreach(AmbientStream stream in streams)
		{
			stream.Stop();
		}
	}

	AmbientStream _PrepareStream(float minInterval, 
	                             float maxInterval,
	                             string category,
	                             string label,
	                             SoundRandomizer randomizer)
	{
		// Every stream of a category is added as another AmbientStream component on that
		// category's one source object, which is how StopAllAmbientStreams finds them all.
		AudioSource source = FindOrCreateSource(category, AmbientSourcePriority);
		AmbientStream component = source.gameObject.AddComponent<AmbientStream>();
		component.Configure(minInterval, maxInterval, category, label, randomizer);
		return component;
	}

	//
	// CATEGORIES
	//
	
	public void SetCategoryVolume(string category, float volume)
	{
		AudioSource source = FindOrCreateSource(category);
		// The unscaled value is stored so that later global changes can recompute it, e.g. 0.5
		// with globalVolume 0.8 gives a source volume of 0.4.
		categoryVolume[category] = volume;
		source.volume = volume * globalVolume;
	}
	
	public bool CategoryMuted(string category)
	{
		AudioSource source = FindOrCreateSource(category);
		// Reads the live source rather than categoryMuted, so a global mute or a volume of zero or
		// less also counts as muted.
		return globalMute || source.mute || source.volume <= 0;
	}
	
	public void SetCategoryMuted(string category, bool muted)
	{
		AudioSource source = FindOrCreateSource(category);
		categoryMuted[category] = muted;
		source.mute = muted;
	}
	
	public void SetGlobalVolume (float volume)
	{
		this.globalVolume = volume;
		
		// Update all sources
		foreach(KeyValuePair<string, AudioSource> kvp in categorySource)
		{
			// Each source is recomputed from its stored category volume, so the global changes do
			// not build up, e.g. 0.5 * 0.6 = 0.3 rather than 0.4 * 0.6.
			kvp.Value.volume = categoryVolume[kvp.Key] * globalVolume;
		}
	}
	
	public void SetGlobaleMute(bool mute)
	{
		// Unmuting takes each category's own flag from categoryMuted, so categories muted through
		// Options stay muted.
		this.globalMute = mute;
		// Make all sources obey global mute, except when unmuting, in which case restore the mute setting for each category
		if(this.globalMute)
		{
			foreach(KeyValuePair<string, AudioSource> kvp in categorySource)
			{
				kvp.Value.mute = true;
			}
		}
		else
		{
			foreach(KeyValuePair<string, AudioSource> kvp in categorySource)
			{
				kvp.Value.mute = categoryMuted[kvp.Key];
			}
		}
	}

	public void SetCategorySource(AudioSource source, string category)
	{
		// Replacing a known category destroys the old source object but keeps the stored volume
		// and mute; a new category takes the incoming source's own volume and mute as its stored
		// values.
		if( categorySource.ContainsKey(category) )
		{
			Destroy(categorySource[category].gameObject);
		}
		else
		{
			categoryVolume[category] = source.volume;
			categoryMuted[category] = source.mute;
		}

		// Add new source info
		source.volume = categoryVolume[category] * globalVolume;
		source.mute = categoryMuted[category] || globalMute;
		categorySource[category] = source;
	}
	
	//
	// Internal source management
	//
	
	private AudioSource FindOrCreateSource(string category, int priority = Unset)
	{
		// Default to DefaultSourcePriority
		if( !categorySource.ContainsKey(category) )
		{
			// Default priority applies only when the caller passed Unset; the stored volume starts
			// at 1 and mute at false.
			if( priority == Unset )
			{
				priority = DefaultSourcePriority;
			}
			categorySource[category] = NewSource(category, priority);
			categoryVolume[category] = 1;
			categoryMuted[category] = false;
		}
		return categorySource[category];
	}
	
	private AudioSource NewSource(string tag, int priority)
	{
		// For example the SFX category gives "_source_sound_effects".
		GameObject obj = new GameObject( string.Format("_source_{0}", tag));
		DontDestroyOnLoad(obj);

		// Sources built before LoadContent has made audioParent are left at the scene root.
		if( audioParent != null )
			obj.transform.parent = audioParent.transform;

		AudioSource source = obj.AddComponent<AudioSource>();
		source.priority = priority;
		// A new source starts at the global volume, which matches the category volume of 1 that
		// FindOrCreateSource stores.
		source.volume = globalVolume;
		source.mute = globalMute;
		source.minDistance = 100;
		source.maxDistance = 100;
		
		return source;
	}

	/// <summary>
	/// Active fades advanced by Update and removed once IsComplete returns true.
	/// </summary>
	List<BPAudioClip> fadingAudio = new List<BPAudioClip>();

	/// <summary>
	/// Drives one linear fade per instance, using the frame delta time, on a single AudioSource.
	/// </summary>
	public class BPAudioClip
	{
		public AudioSource source;
		private float fadeInTime;
		private float fadeOutTime;
		private float currentTime;
		private float fullVolume;
		
		private bool bFadingOut = false;
		private bool bFadingIn = false;
		
		public BPAudioClip(AudioSource Source)
		{
			source = Source;
		}
		
		public void FadeOut(float timeToFade)
		{
			bFadingOut = true;
			currentTime = 0;
			fadeOutTime = timeToFade;
			fullVolume = source.volume;
		}
		
		public void FadeIn(float timeToFade)
		{	
			bFadingIn = true;
			currentTime = 0;
			fadeInTime = timeToFade;
			if(source != null)
			{
				fullVolume = source.volume;
				source.volume = 0f;
			}
		}
		
		public bool IsComplete()
		{
			// Also complete once the source has been destroyed elsewhere, so Update can drop it.
			return (source == null) || (!bFadingIn && !bFadingOut);
		}
		
		public void Update()
		{
			if( source == null )
			{
				return;
			}
			
			currentTime += Time.deltaTime;
			
			if( bFadingOut )
			{
				float timeRemaining = fadeOutTime - currentTime;
				// Linear fade-out: with a duration of 2 and currentTime 0.5, 1.5 remains and the
				// volume is full * 0.75. At exactly 0 remaining, nothing changes until the next
				// frame.
				if( timeRemaining > 0 && timeRemaining < fadeOutTime )
				{
					source.volume = fullVolume * timeRemaining/fadeOutTime;
				}
				else if( timeRemaining < 0 )
				{
					// A finished fade-out destroys the whole old music object and clears the
					// source, which marks the fade complete.
					GameObject.Destroy(source.gameObject);
					source = null;
					bFadingOut = false;
				}
			}
			else if( bFadingIn )
			{
				float timeRemaining = fadeInTime - currentTime;
				// With a duration of 2 and currentTime 0.5 the volume is full * (1 - 0.75) = 0.25
				// of full. The else branch also covers a duration of 0 and ends with the full
				// volume.
				if( timeRemaining > 0 && timeRemaining < fadeInTime)
				{
					// We are fading in, set the volume for this source
					source.volume = fullVolume * (1 - timeRemaining/fadeInTime);    
				}
				else
				{
					source.volume = fullVolume;
					bFadingIn = false;
				}
			}
		}
		
	}

	//
	// OPTIONS
	//
	
	public class Options
	{
		/// <summary>
		/// Each layer is saved in PlayerPrefs as 1 for muted and 0 for unmuted, and
		/// UpdateAudioManagerVolume applies it to one or more categories.
		/// </summary>
		public enum AudioLayer { Music, SFX, Caller }
		
		private BPAudioManager parentAudioManager;
		private Dictionary<AudioLayer, bool> layersMuted = new Dictionary<AudioLayer, bool>();
		
		public Options(BPAudioManager owner)
		{
			parentAudioManager = owner;
			
			foreach(AudioLayer layer in Enum.GetValues(typeof(AudioLayer)))
			{
				// A missing key is saved as 0, so on first run every layer starts unmuted.
				if( !PlayerPrefs.HasKey(AudioLayerKey(layer) ))
				{
					PlayerPrefs.SetInt(AudioLayerKey(layer), 0);
				}
				
				layersMuted.Add(layer, PlayerPrefs.GetInt(AudioLayerKey(layer)) != 0);
				
				// Applying each layer here makes the stored mute state take effect before any
				// sound plays.
				UpdateAudioManagerVolume(layer);
			}
		}

		public void SetAudioLayerMuted(AudioLayer layer, bool value)
		{
			layersMuted[layer] = value;
			PlayerPrefs.SetInt (AudioLayerKey(layer), value ? 1 : 0);
			
			UpdateAudioManagerVolume(layer);
		}
		
		public bool IsAudioLayerMuted(AudioLayer layer)
		{
			return layersMuted[layer];
		}
		
		private string AudioLayerKey(AudioLayer layer)
		{
			// For example "SoundLayerMusic".
			return "SoundLayer" + layer.ToString();
		}
		
		private void UpdateAudioManagerVolume(AudioLayer layer)
		{
			bool muted = layersMuted[layer];
			switch(layer)
			{
			// The SFX layer mutes the ambient game and menu categories together with sound
			// effects.
			case AudioLayer.SFX:
				parentAudioManager.SetCategoryMuted(BPAudioManager.Category.SFX, muted);
				parentAudioManager.SetCategoryMuted(BPAudioManager.Category.AmbientGame, muted);
				parentAudioManager.SetCategoryMuted(BPAudioManager.Category.AmbientMenu, muted);
				break;
			case AudioLayer.Music:
				parentAudioManager.SetCategoryMuted (BPAudioManager.Category.BGM, muted);
				break;
			case AudioLayer.Caller:
				parentAudioManager.SetCategoryMuted (BPAudioManager.Category.BingoCaller, muted);
				break;
			}
		}
	}

	/// <summary>
	/// Only pitch is overridden, and PlayAudio uses it only for sounds with useRandomPitch set;
	/// with both defaults at 1 the pitch stays 1.
	/// </summary>
	public class OverrideSoundConfig
	{
		public float pitchMin = 1;
		public float pitchMax = 1;

		public void ApplyToSoundEvent(VelrilixSoundEvent soundEvent)
		{
			// Writes the same range into every sound of the event it is given.
			for(int i = 0; i < soundEvent.sounds.Count; ++i)
			{
				soundEvent.sounds[i].pitchMin = pitchMin;
				soundEvent.sounds[i].pitchMax = pitchMax;
			}
		}
	}
}
