using UnityEngine;
using System.Collections.Generic;

public class ScalableParticleConfiguration : MonoBehaviour
{
    public BPParticleSystem bpParticleSystem;
    public List<int> maxParticles;
    public List<float> emissionRate;
    public List<float> duration;
    public List<float> friction;
    public List<Range> startLifetimeRange;
    public List<Range> startSpeedRange;
    public List<Range> startSizeRange;

    public void ApplyScaleLevel(int level)
    {
        SelectIndexFromScaleLevel(ref this.bpParticleSystem.maxParticles, maxParticles, level);
        SelectIndexFromScaleLevel(ref this.bpParticleSystem.emissionRate, emissionRate, level);
        SelectIndexFromScaleLevel(ref this.bpParticleSystem.duration, duration, level);
        SelectIndexFromScaleLevel(ref this.bpParticleSystem.Friction, friction, level);
        SelectIndexFromScaleLevel(ref this.bpParticleSystem.startLifetimeRange, startLifetimeRange, level);
        SelectIndexFromScaleLevel(ref this.bpParticleSystem.startSpeedRange, startSpeedRange, level);
        SelectIndexFromScaleLevel(ref this.bpParticleSystem.startSizeRange, startSizeRange, level);
    }

    private void SelectIndexFromScaleLevel<T>(ref T valueToSet, List<T> list, int level)
    {
        //Nothing to do if there is no list
        if(list == null)
        {
            return;
        }

        //We do not want negative scale level
        if(level < 0)
        {
            level = 0;
        }

        //if its beyond the list use the last index of the list, if its not use the scale level as the index
        int index;
        if (list.Count <= level)
        {
            index = list.Count - 1;
        }
        else
        {
            index = level;
        }
        
        //Set the value with the item from the list if there is one
        if(index >= 0)
        {
            valueToSet = list[index];
        }
    }
}
