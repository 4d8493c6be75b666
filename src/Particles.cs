/*
 * Each time this object is enabled, calls ParticleEffect on every ExplodeMenu found on
 * pressedButton or its children.
 */
using UnityEngine;

public class Particles : MonoBehaviour
{
    private ExplodeMenu[] childButton;
    public GameObject pressedButton;
    private void OnEnable()
    {
        childButton = pressedButton.GetComponentsInChildren<ExplodeMenu>();
        for (int i = 0; i < childButton.Length; i++)
        {
            childButton[i].ParticleEffect();
        }
    }
}
