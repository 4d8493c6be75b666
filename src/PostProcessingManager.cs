using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Swaps the whole profile on one PostProcessVolume, so only one look is active at a time.
/// </summary>
public class PostProcessingManager : MonoBehaviour {
    public static PostProcessingManager instance;
    //objects to pull from when game mode is updated
    PostProcessProfile normalPP;
    public PostProcessProfile slowMoPP;
    public PostProcessProfile tetrisModePP;

    //manager's component of PostProcessing
    PostProcessVolume managerPP;

    private void Awake() {
        if (instance != null) {
            Debug.LogWarning("More than one PostProcessingManager???");
        }

        instance = this;
    }

    // Start is called before the first frame update
    private void Start() {
        managerPP = GetComponent<PostProcessVolume>(); //getting component
        // The profile set in the scene is the one BackToNormal restores. It is captured in Start,
        // so BackToNormal must not be called earlier.
        normalPP = managerPP.profile; //starting values for visuals
    }

    public void EnableSlowMo() {
        managerPP.profile = slowMoPP;
    }

    public void EnableTetrisMode() {
        managerPP.profile = tetrisModePP;
    }

    public void BackToNormal() {
        managerPP.profile = normalPP;
    }
}
