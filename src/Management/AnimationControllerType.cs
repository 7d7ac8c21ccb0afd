using VeltaZa.SceneViewer.Management;

namespace VeltaZa.SceneViewer.Management
{
    public enum AnimationControllerType
    {
        SmoothMove,
        ExactTime
    }
}
