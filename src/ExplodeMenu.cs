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
        // Always uses palette index 1 for the explosion colour.
        effect.GetComponent<OffScreenDestroyer>().SetColor(1);
    }
}
