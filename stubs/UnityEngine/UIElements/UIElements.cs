// Stand-in for the engine's UI Toolkit (UnityEngine.UIElements): src only imports the namespace; nothing in it is used.
namespace UnityEngine.UIElements
{
    static class EmptyNamespaceMarker { }
}
