using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// What a scene file would hold, done in code: null references get the scene's object of that
    /// type or, for engine parts, a new child with it, and art gets a blank placeholder; fields hidden
    /// from the inspector and the game's run-time state are left to the game. Empty arrays,
    /// lists and strings come from the engine's AddComponent, as deserialization gives them.
    /// </summary>
    public static class Wiring
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// References the game assigns itself as it runs (outside its own Awake and Start) and reads null as "none": a chosen slot,
        /// a look-at or walk target, a held object, what the player looks at. A scene leaves them empty.
        /// </summary>
        static readonly HashSet<string> runTimeState = new HashSet<string> {
            "UI_SaveFile.currMiniSaveSlot", "PlayerMovement.targetLookAt", "InteractManager.interactable", "MSMoveObjects.tempObject", "EnemyAI_Clown.target",
            "PetAI_Fly.itemTrans", "PetAI_MinionCrafter.itemTrans", "PetAI_MinionWorker.itemTrans", "PetAI_SandBeattle.itemTrans", "PetAI_Slayer.itemTrans",
            "DungeonGenerator.doorPrefab", "ProjectileMovement.particlesGO" };

        static GameObject holder;
        static readonly List<GameObject> made = new List<GameObject>();

        /// <summary>Makes an object per component type under an inactive holder and wires it; Activate wakes them all.</summary>
        public static List<GameObject> Spawn(params Type[] types)
        {
            if (holder == null) { holder = new GameObject("__building"); holder.SetActive(false); }
            var list = new List<GameObject>();
            foreach (Type t in types)
            {
                var go = new GameObject(t.Name, IsUi(t) ? new[] { typeof(RectTransform) } : new Type[0]);
                go.transform.SetParent(holder.transform, false);
                go.AddComponent(t);
                list.Add(go);
            }
            made.AddRange(list);
            return list;
        }

        /// <summary>One object holding several components, such as the player.</summary>
        public static GameObject SpawnOne(string name, params Type[] types)
        {
            GameObject go = Spawn(types[0])[0];
            go.name = name;
            foreach (Type t in types.Skip(1)) go.AddComponent(t);
            return go;
        }

        /// <summary>Wires what was spawned, then moves it out of the holder so that it wakes as a loaded scene does.</summary>
        public static void Activate()
        {
            foreach (GameObject go in made) WireTree(go);
            foreach (GameObject go in made) if (go.transform.parent == holder.transform) go.transform.SetParent(null, false);
            made.Clear();
        }

        public static T Get<T>(this List<GameObject> list) where T : Component => list.Select(g => g.GetComponent<T>()).First(c => c != null);

        public static void WireTree(GameObject go)
        {
            foreach (Component c in go.GetComponentsInChildren<Component>(true).ToList()) Wire(c, 0);
        }

        static bool IsUi(Type t) => t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro" || t.Namespace == "UnityEngine.EventSystems" || t == typeof(Canvas) || t == typeof(CanvasGroup) || t == typeof(ProgressBarPro);

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type k = type; k != null && k.Assembly != typeof(UnityEngine.Object).Assembly && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(HideInInspector)) && !f.Name.Contains("k__BackingField")
                        && !runTimeState.Contains(k.Name + "." + f.Name)) yield return f;
        }

        public static void Wire(object target, int depth)
        {
            foreach (FieldInfo f in Serialized(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v is UnityEngine.Object uo ? uo != null : v != null)
                {
                    if (depth < 4 && !(v is UnityEngine.Object) && f.FieldType.IsClass && f.FieldType.IsDefined(typeof(SerializableAttribute))) Wire(v, depth + 1);
                    continue;
                }
                object n = Make(f.FieldType, target as Component, f.Name);
                if (n != null) f.SetValue(target, n);
            }
        }

        static object Make(Type t, Component owner, string name)
        {
            if (t == typeof(GameObject)) return owner != null ? Child(owner, name, null).gameObject : null;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (t.Assembly != typeof(UnityEngine.Object).Assembly)
                    return UnityEngine.Object.FindObjectsOfType(t, true).FirstOrDefault(o => ((Component)o).transform.root.name != "Prefabs");
                Type concrete = Concrete(t);
                return owner != null && concrete != null ? Child(owner, name, concrete) : null;
            }
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            if (t == typeof(Material)) return new Material((Shader)null);
            if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(1, 1);
            if (t == typeof(AudioClip)) return new AudioClip();
            if (t == typeof(Mesh)) return new Mesh();
            if (t == typeof(UnityEngine.Audio.AudioMixer)) return new UnityEngine.Audio.AudioMixer();
            if (t == typeof(UnityEngine.Audio.AudioMixerGroup)) return new UnityEngine.Audio.AudioMixerGroup();
            if (t == typeof(UnityEngine.Rendering.VolumeProfile))
                return new UnityEngine.Rendering.VolumeProfile { components = { ScriptableObject.CreateInstance<UnityEngine.Rendering.Universal.ColorAdjustments>(), ScriptableObject.CreateInstance<UnityEngine.Rendering.Universal.Bloom>() } };
            return null;
        }

        static Type Concrete(Type t)
        {
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t == typeof(Renderer)) return typeof(MeshRenderer);
            if (t == typeof(UnityEngine.UI.Graphic) || t == typeof(UnityEngine.UI.MaskableGraphic)) return typeof(UnityEngine.UI.Image);
            if (t == typeof(TMPro.TMP_Text)) return typeof(TMPro.TextMeshProUGUI);
            return t.IsAbstract ? null : t;
        }

        static Component Child(Component owner, string name, Type type)
        {
            bool ui = owner.transform is RectTransform || (type != null && IsUi(type));
            var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : new Type[0]);
            go.transform.SetParent(owner.transform, false);
            if (type == null || typeof(Transform).IsAssignableFrom(type)) return type == null ? go.transform : go.AddComponent(type);
            Component c = go.AddComponent(type);
            if (c is Renderer r) r.sharedMaterial = new Material((Shader)null);
            if (c is UnityEngine.Rendering.Volume v) v.profile = (UnityEngine.Rendering.VolumeProfile)Make(typeof(UnityEngine.Rendering.VolumeProfile), null, name);
            Wire(c, 1);
            return c;
        }
    }
}
