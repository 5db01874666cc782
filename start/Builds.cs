using System;
using System.Collections.Generic;
using EasyBuildSystem.Features.Runtime.Buildings.Part;
using UnityEngine;

namespace Start
{
    /// <summary>The builds: each is a part for the build system with its GardenItem, Interactable and machine components.</summary>
    public static class Builds
    {
        public static readonly List<BuildingPart> Parts = new List<BuildingPart>();

        /// <summary>Makes a build prefab costing the given items, registered with the build system under its name.</summary>
        public static GardenItem Make(string name, GardenItemInfo.ItemMaterial[] cost, params Type[] components)
        {
            GameObject go = Content.Prefab(name, typeof(BoxCollider), typeof(LODGroup), typeof(DoSimpleTween), typeof(Interactable), typeof(BuildingPart), typeof(GardenItem));
            go.layer = LayerMask.NameToLayer("Build");
            foreach (Type t in components) go.AddComponent(t);
            var info = ScriptableObject.CreateInstance<GardenItemInfo>();
            info.name = info.itemName = name;
            info.buildIndex = Parts.Count;
            info.prefabToPlace = go;
            info.itemMaterialList = cost ?? new GardenItemInfo.ItemMaterial[0];
            info.buildingPart = go.GetComponent<BuildingPart>();
            info.buildingPart.GetGeneralSettings.Identifier = name;
            info.buildingPart.GetGeneralSettings.gardenItemInfo = info;
            var item = go.GetComponent<GardenItem>();
            item.gardenItemInfo = info;
            item.interactable = go.GetComponent<Interactable>();
            item.doSimpleTween = go.GetComponent<DoSimpleTween>();
            var coll = GameScene.Under<GardenItemColl>(go);
            coll.gardenItem = item;
            coll.coll = coll.gameObject.AddComponent<BoxCollider>();
            coll.coll.isTrigger = true;
            coll.collsLayer = LayerMask.GetMask("Build", "BuildPart");
            coll.solidLayer = LayerMask.GetMask("Solid");
            item.gardenItemColl = coll;
            Parts.Add(info.buildingPart);
            return item;
        }
    }
}
