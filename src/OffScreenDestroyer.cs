/*
 * Removes its object once it has no child transforms left; SetColor only stores a colour index.
 */
using UnityEngine;

public class OffScreenDestroyer : MonoBehaviour
{
    public int color;
    void Update()
    {
        if (gameObject.transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }

    public void SetColor(int color)
    {
        this.color = color;
    }
}
