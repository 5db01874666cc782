using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EasyBuildSystem.Features.Runtime.Buildings.Part;
using UnityEngine;
using UnityEngine.Events;

namespace Start
{
    /// <summary>The builds: each is a part for the build system with its GardenItem, Interactable and machine components.</summary>
    public static class Builds
    {
        public static readonly List<BuildingPart> Parts = new List<BuildingPart>();
        /// <summary>The build menu's one category: every build made, in the order made.</summary>
        public static readonly InventoryManager.BuildSubCategory Menu = new InventoryManager.BuildSubCategory { buildSubCatName = "Builds", buildsInCategoryList = new GardenItemInfo[0] };
        static GameObject particles;

        /// <summary>
        /// Makes a build prefab costing the given items, registered with the build system under its name and shown in the build menu.
        /// It stands on a 1x1x1 box whose pivot is its base; a GardenItemColl child checks the ground below and the space it takes.
        /// </summary>
        public static GardenItem Make(string name, GardenItemInfo.ItemMaterial[] cost, params Type[] components)
        {
            GameObject go = Content.Prefab(name, typeof(BoxCollider), typeof(LODGroup), typeof(DoSimpleTween), typeof(Interactable), typeof(BuildingPart), typeof(GardenItem));
            go.layer = LayerMask.NameToLayer("Build");
            // The box reaches a little into the ground, so that the copy key's ray, along the ground from the player's feet, meets it.
            go.GetComponent<BoxCollider>().center = new Vector3(0, 0.475f, 0);
            go.GetComponent<BoxCollider>().size = new Vector3(1, 1.05f, 1);
            foreach (Type t in components) go.AddComponent(t);
            var info = ScriptableObject.CreateInstance<GardenItemInfo>();
            info.name = info.itemName = name;
            info.buildIndex = Parts.Count;
            info.prefabToPlace = go;
            info.itemMaterialList = cost ?? new GardenItemInfo.ItemMaterial[0];
            info.groundTagsArray = new[] { "Untagged" };
            info.buildingPart = go.GetComponent<BuildingPart>();
            info.buildingPart.GetGeneralSettings.Identifier = name;
            info.buildingPart.GetGeneralSettings.gardenItemInfo = info;
            var item = go.GetComponent<GardenItem>();
            item.gardenItemInfo = info;
            item.interactable = go.GetComponent<Interactable>();
            item.doSimpleTween = go.GetComponent<DoSimpleTween>();
            // A short squash that springs back; the second action takes the click, as the key tips name it, so one E press does only the first.
            (item.doSimpleTween.tweemTime, item.doSimpleTween.leanTweenType) = (0.3f, LeanTweenType.punch);
            item.interactable.keyInteract2 = "Click";
            // Only a placed build answers; its preview does not (placing turns it on).
            item.interactable.canInteract = false;
            if (particles == null) particles = Content.Prefab("Particle_Build", typeof(ParticleSystem));
            item.placeParticles = particles;
            var coll = GameScene.Under<GardenItemColl>(go);
            coll.transform.localPosition = new Vector3(0, 0.5f, 0);
            coll.gardenItem = item;
            coll.coll = coll.gameObject.AddComponent<BoxCollider>();
            coll.coll.isTrigger = true;
            coll.coll.size = new Vector3(0.9f, 0.9f, 0.9f);
            coll.collsLayer = LayerMask.GetMask("Build", "BuildPart");
            coll.solidLayer = LayerMask.GetMask("Solid");
            item.gardenItemColl = coll;
            Parts.Add(info.buildingPart);
            Menu.buildsInCategoryList = Menu.buildsInCategoryList.Append(info).ToArray();
            return item;
        }

        /// <summary>
        /// A build of machine T whose fields point at its own parts, with its events joined to the methods of the names the inspector
        /// would pick: interact (the Interactable's click), key tips when looked at, save, load, and the refund when dismantled.
        /// </summary>
        public static T Make<T>(string name, GardenItemInfo.ItemMaterial[] cost, string interact, params Type[] parts) where T : Component
        {
            GardenItem item = Make(name, cost, parts.Append(typeof(T)).ToArray());
            T build = item.GetComponent<T>();
            foreach (MonoBehaviour part in item.GetComponents<MonoBehaviour>())
                foreach (FieldInfo field in part.GetType().GetFields())
                    if (typeof(Component).IsAssignableFrom(field.FieldType) && field.GetValue(part) as UnityEngine.Object == null && item.GetComponent(field.FieldType) is Component own && own != null) field.SetValue(part, own);
            On(item.interactable.onInteractEvent, build, interact);
            On(item.interactable.onLookAtEvent, build, "UpdateKeyTips");
            On(item.onSaveGameEvent, build, "SaveData");
            On(item.onLoadGameEvent, build, "LoadData");
            On(item.onBreakBuildEvent, build, "ReturnItemsToPlayer");
            Wiring.WireTree(item.gameObject);
            return build;
        }

        /// <summary>Joins a parameterless method of the target, if it has one of that name, to the event.</summary>
        public static void On(UnityEvent unityEvent, Component target, string method)
        {
            if (method != null && target.GetType().GetMethod(method, Type.EmptyTypes) != null)
                unityEvent.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
        }

        public static GardenItemInfo.ItemMaterial[] Cost(params (int item, int quantity)[] materials)
            => materials.Select(m => new GardenItemInfo.ItemMaterial { itemInfo = GameContent.Items[m.item], quantityNeeded = m.quantity }).ToArray();
    }
}
