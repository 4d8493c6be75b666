using UnityEngine;

/// <summary>
/// Starts the "Rain" sound once, needing AudioManager.instance to exist by Start.
/// </summary>
public class RainSound : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        AudioManager.instance.Play("Rain");
        
    }
   
}
