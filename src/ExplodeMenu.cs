/*
 * Spawns the particle prefab at this object's position and tells its OffScreenDestroyer which
 * colour to use.
 */
using UnityEngine;

public class ExplodeMenu : MonoBehaviour
{
    public GameObject particle;
    private void Start()
    {
    }

    public  void ParticleEffect()
    {
       var effect= Instantiate(particle, transform.position, Quaternion.identity);
        // Always uses green for the explosion colour.
        effect.GetComponent<OffScreenDestroyer>().SetColor((int)CubeColors.Green);
    }
}
