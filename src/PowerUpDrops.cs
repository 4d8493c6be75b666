/*
 * Empty component; its Start and Update hooks contain no code.
 */
using UnityEngine;

public class PowerUpDrops : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
