using UnityEngine;

/// <summary>
/// Always uses yellow, the colour slow-motion cubes need.
/// </summary>
public class DropSlowMo : MonoBehaviour
{
    void Start()
    {
        Color color = new ColorList().colors[(int)CubeColors.Yellow];
        gameObject.GetComponent<MeshRenderer>().material.color = color;
        gameObject.GetComponent<CubeCollisions>().SetColor((int)CubeColors.Yellow);
    }
}
