/// <summary>
/// A data holder of seven floats that AmbientStream passes to each PlaySound call.
/// </summary>
public class SoundRandomizer
{
    public float delay;
    public float volumeDown;
    public float volumeUp;
    public float pitchDown;
    public float pitchUp;
    public float panLeft;
    public float panRight;
}
