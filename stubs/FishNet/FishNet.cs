// Stand-in for FishNet networking: single player, the local player owns everything and is the server.
using System;
using UnityEngine;

namespace FishNet
{
    public static class InstanceFinder { }
}

namespace FishNet.Connection
{
    public class NetworkConnection { }
}

namespace FishNet.Managing
{
    public class NetworkManager : MonoBehaviour { }
}

namespace FishNet.Object
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool IsOwner => true;
        public bool IsServer => true;
        public int OwnerId => 0;

        // The client side starts with the object, as it would on the host.
        protected void Start() => OnStartClient();

        public virtual void OnStartClient() { }
    }
}

namespace FishNet.Object.Synchronizing
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SyncVarAttribute : Attribute
    {
        public string OnChange;
    }
}

namespace FishNet.Component.Owning
{
    static class EmptyNamespaceMarker { }
}

namespace FishNet.CodeGenerating
{
    static class EmptyNamespaceMarker { }
}
