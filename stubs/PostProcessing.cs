// Stand-in for the engine's post-processing: nothing is drawn; the volume keeps its profile.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessProfile : ScriptableObject { }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile;
    }
}
