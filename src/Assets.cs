/*
 * Exposes an Inspector-filled GameObject list through a static instance, which each Awake
 * overwrites, warning when one already existed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Assets : MonoBehaviour
{
    public static Assets instance;
    public List<GameObject> assets;
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogWarning("More than one GameRule???");
        }
        instance = this;
    
    }
}
