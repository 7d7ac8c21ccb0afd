/*
 * Lists two animation timing modes: smooth movement and exact time.
 */
namespace VeltaZa.SceneViewer.Management
{
    public enum AnimationControllerType
    {
        SmoothMove,
        ExactTime
    }
}
