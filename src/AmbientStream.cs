/*
 * Plays a randomly picked sound from a pool of resource paths and clips after a random delay, then
 * schedules the next one, so sounds repeat until stopped. Configure must run first because it
 * creates both pools. Play starts the timer chain, and each timer callback plays one sound and
 * queues the next. SetIntervals restarts the chain with new bounds, and the stored timer is
 * cancelled on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AmbientStream : BPBehaviour
{
    public string label;
    public string category{ get; protected set; }
    public float minInterval;
    public float maxInterval;

    protected SoundRandomizer randomizer;

    private List<string> sounds;
    private List<AudioClip> clips;

    private BPTimer timer;

    /// <summary>
    /// Creates fresh lists, so any sounds added before a second Configure call are dropped.
    /// </summary>
    public void Configure(float minInterval, float maxInterval, string category, string label, SoundRandomizer randomizer)
    {
        this.minInterval = minInterval;
        this.maxInterval = maxInterval;
        this.category = category;
        this.label = label;
        this.randomizer = randomizer;
        sounds = new List<string>();
        clips = new List<AudioClip>();
    }

    public override void OnDestroyNotification() 
    {  
        if (timer != null)
        {
            timer.Cancel();        
        }
    }

    public void Play ()
    {
        QueueNextSound();
    }

    public void Stop ()
    {
        NotifyAndDestroy.Behaviour(this);
    }

    public void SetIntervals (float minInterval, float maxInterval)
    {
        this.minInterval = minInterval;
        this.maxInterval = maxInterval;
        // This also starts the chain even if Play was never called.
        QueueNextSound();
    }

    public void AddSound (string resourcePath)
    {
        sounds.Add(resourcePath);
    }

    public void AddSound (AudioClip clip)
    {
        clips.Add(clip);
    }

    public void AddSounds (List<string> resourcePaths)
    {
        sounds.AddRange(resourcePaths);
    }

    public void AddSounds (List<AudioClip> clips)
    {
        this.clips.AddRange(clips);
    }

    public void AddSoundsAtPath (string directoryPath)
    {
        UnityEngine.Object[] resources = Resources.LoadAll(directoryPath, typeof(AudioClip));
        
        foreach (UnityEngine.Object resource in resources)
        {
            AddSound((AudioClip) resource);
        }
    }

    public void RemoveSound (string resourcePath)
    {
        sounds.Remove(resourcePath);
    }

    public void RemoveSound (AudioClip clip)
    {
        clips.Remove(clip);
    }

    public void RemoveSounds (List<string> resourcePaths)
    {
        foreach (string resourcePath in resourcePaths)
        {
            sounds.Remove(resourcePath);
        }
    }

    public void RemoveSounds (List<AudioClip> clips)
    {
        foreach (AudioClip clip in clips)
        {
            this.clips.Remove(clip);
        }
    }

    public void RemoveSoundsAtPath (string directoryPath)
    {
        UnityEngine.Object[] resources = Resources.LoadAll(directoryPath, typeof(AudioClip));

        foreach (UnityEngine.Object resource in resources)
        {
            // Only the clip pool is touched; resource paths added with AddSound(string) stay.
            clips.Remove((AudioClip) resource);
        }
    }

    private void QueueNextSound ()
    {
        // Cancelling first keeps a single chain running; calling Play twice would otherwise
        // schedule two overlapping sequences.
        if (timer != null)
        {
            timer.Cancel();
        }

        // With minInterval 5 and maxInterval 10, the delay falls anywhere from 5 to 10 seconds.
        float triggerInterval = UnityEngine.Random.Range(minInterval, maxInterval);

        timer = BPTimerController.ScheduleTimer(triggerInterval, delegate{
            PlaySound();
            QueueNextSound();
        }, 0f, "AmbientStream: " + label);
    }

    private void PlaySound ()
    {
        // The integer Range excludes its upper bound, so both pools form one index space with
        // paths first. With 2 paths and 3 clips, the index is 0–4.
        int soundIndex = UnityEngine.Random.Range(0, sounds.Count + clips.Count);

        if (soundIndex < sounds.Count)
        {
            Singleton<BingoPop>.Instance.audioManager.PlaySound(sounds[soundIndex], category, randomizer);
        }
        else
        {
            // Index 3 in that example becomes 3 - 2 = 1, which picks clips[1].
            soundIndex -= sounds.Count;
            Singleton<BingoPop>.Instance.audioManager.PlaySound(clips[soundIndex], category, randomizer);
        }
    }
}
