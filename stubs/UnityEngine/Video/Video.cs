// Stand-in for the engine's video playback (UnityEngine.Video): src only imports the namespace; nothing in it is used.
namespace UnityEngine.Video
{
    static class EmptyNamespaceMarker { }
}
