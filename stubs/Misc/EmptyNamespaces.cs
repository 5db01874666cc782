// Stand-in for packages whose namespaces src/ imports but uses nothing from; a namespace only exists once it holds a type.

namespace DG.Tweening { static class EmptyNamespaceMarker { } }
namespace Sirenix.OdinInspector { static class EmptyNamespaceMarker { } }
namespace NaughtyAttributes { static class EmptyNamespaceMarker { } }
namespace Shapes2D { static class EmptyNamespaceMarker { } }
namespace RedRats { static class EmptyNamespaceMarker { } }
namespace Drawing { static class EmptyNamespaceMarker { } }
namespace Extensions { static class EmptyNamespaceMarker { } }
namespace JBooth.VertexPainterPro { static class EmptyNamespaceMarker { } }
namespace HighlightPlus { static class EmptyNamespaceMarker { } }
namespace EPOOutline { static class EmptyNamespaceMarker { } }
namespace CreativeSpore.SuperTilemapEditor { static class EmptyNamespaceMarker { } }
namespace CartoonFX { static class EmptyNamespaceMarker { } }
namespace ArcaneInventoryAssets.Scripts.DragConsumablesAndTools { static class EmptyNamespaceMarker { } }
namespace pworld.Scripts.Extensions { static class EmptyNamespaceMarker { } }
namespace PhysicsRPG { static class EmptyNamespaceMarker { } }
namespace Unity.IO.LowLevel.Unsafe { static class EmptyNamespaceMarker { } }
namespace SmallHedge.SoundManager { static class EmptyNamespaceMarker { } }
namespace DesignerTools { static class EmptyNamespaceMarker { } }
namespace RenderHeads.Media.AVProVideo.Demos { static class EmptyNamespaceMarker { } }
namespace ES3Types { static class EmptyNamespaceMarker { } }
