/*
 * Colours a particle from the palette index on its parent OffScreenDestroyer and throws it with a
 * random integer impulse of -15 to 14 per axis, with z dropped in 2D. The particle is destroyed
 * once no camera sees it.
 */
using UnityEngine;

public class ExplosionParticles : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Color color = new ColorList().colors[transform.GetComponentInParent<OffScreenDestroyer>().color];
        transform.GetComponent<MeshRenderer>().material.color = color;
        transform.GetComponent<Rigidbody2D>().AddForce(new Vector3(UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-15, 15), UnityEngine.Random.Range(-15, 15)), ForceMode2D.Impulse);
    }
    void OnBecameInvisible()
    {

       Destroy(gameObject);
    }
    
}
