using UnityEngine;

/// <summary>
/// Always uses palette entry 3, the colour slow-motion cubes need.
/// </summary>
public class DropSlowMo : MonoBehaviour
{
    void Start()
    {
        Color color = new ColorList().colors[3];
        gameObject.GetComponent<MeshRenderer>().material.color = color;
        gameObject.GetComponent<CubeCollisions>().SetColor(3);
    }
}
