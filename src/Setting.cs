/// <summary>
/// Effect and music volumes saved as JSON; the constructor takes effect first.
/// </summary>
[System.Serializable]
public class Setting
{
    public float musicVol;
    public float effectVol;

    public Setting(float effect, float music)
    {
        effectVol = effect;
        musicVol = music;
    }
}
