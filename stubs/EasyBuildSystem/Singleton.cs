// Stand-in for Easy Build System's Singleton<T>: one scene instance reached through Instance (made on first use if the scene has none).
// The EasyBuildSystem stand-ins compile with the game (Game.csproj), as the package's sources did, since they use the game's classes.
using UnityEngine;

namespace EasyBuildSystem.Features.Runtime.Bases
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                // The scene's own, found even while the scene's objects are still waking.
                if (instance == null) instance = FindObjectOfType<T>(true);
                if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }

        protected virtual void Awake() { if (instance == null) instance = this as T; }
    }
}
