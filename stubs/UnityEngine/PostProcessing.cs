// Stand-in for Unity's post-processing stack (UnityEngine.PostProcessing): a profile and the camera behaviour holding it; nothing is drawn.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : Object { }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
