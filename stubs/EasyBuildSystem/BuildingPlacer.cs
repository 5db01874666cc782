// Stand-in for Easy Build System's BuildingPlacer: a preview of the selected part follows the main camera's aim, snapped to gridSize;
// clicks place it, dismantle the aimed part, or change its material or colour through the game's GardenItem and BuildCustomizer.
using System;
using UnityEngine;
using EasyBuildSystem.Features.Runtime.Bases;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using EasyBuildSystem.Features.Runtime.Buildings.Part;

namespace EasyBuildSystem.Features.Runtime.Buildings.Placer
{
    public class BuildingPlacer : Singleton<BuildingPlacer>
    {
        public enum BuildMode { NONE, PLACE, DESTROY, CHANGEMAT, CHANGECOLOR, REMOVECOLOR }

        public float gridSize = 0.5f;
        public float raycastDistance = 5f;
        public LayerMask raycastLayers;
        public float rotationStep = 90f;

        BuildMode mode;
        BuildingPart selected, preview;
        float previewYaw;
        bool previewValid;
        BuildCustomizer hovered;

        public BuildMode GetBuildMode => mode;
        public BuildingPart GetCurrentPreview => preview;

        public void ChangeBuildMode(BuildMode newMode, bool resetSelection)
        {
            EndHover();
            if (resetSelection || newMode != BuildMode.PLACE) ClearPreview();
            if (resetSelection) selected = null;
            mode = newMode;
        }

        public void SelectBuildingPart(BuildingPart part)
        {
            ClearPreview();
            selected = part;
            if (mode == BuildMode.PLACE) CreatePreview();
        }

        public void RotatePreview(bool inverse) => previewYaw = Mathf.Repeat(previewYaw + (inverse ? -rotationStep : rotationStep), 360f);

        public bool PlacingBuildingPart()
        {
            if (mode != BuildMode.PLACE || preview == null || selected == null || !preview.gameObject.activeSelf || !previewValid) return false;
            GardenItem previewItem = preview.GetComponent<GardenItem>();
            if (previewItem != null && (!previewItem.canBePlaced || !previewItem.EnoughResources())) return false;

            GardenItemInfo info = selected.GetGeneralSettings.gardenItemInfo ?? (previewItem != null ? previewItem.gardenItemInfo : null);
            Transform parent = null;
            IsleParentGenerator ipg = null;
            if (CaveManager.instance != null && CaveManager.instance.inCave)
            {
                if (info != null && !info.canBePlacedInCave) return false;
                if (CaveManager.instance.currCavePlayer != null) parent = CaveManager.instance.currCavePlayer.buildsParent;
            }
            else if (IslandsManager.instance != null && (ipg = IslandsManager.instance.currIsleParentGenerator) != null)
                parent = info == null || info.unloadWhenChangeIsland ? ipg.buildsInIsland : ipg.buildPartsInIsland;

            BuildingPart placed = Instantiate(selected, preview.transform.position, preview.transform.rotation);
            placed.gameObject.SetActive(true);
            if (parent != null) placed.transform.SetParent(parent);
            GardenItem placedItem = placed.GetComponent<GardenItem>();
            if (placedItem != null) placedItem.PlaceItemToWorld(ipg);
            return true;
        }

        public void DestroyBuildingPart()
        {
            BuildingPart part = TargetPart();
            if (part != null) BuildingManager.Instance.DestroyBuildingPart(part);
        }

        public void ChangeMaterialBuildingPart()
        {
            BuildCustomizer custom = TargetCustomizer();
            BuildsMaterialManager materials = BuildsMaterialManager.instance;
            if (custom == null || materials == null || custom.materialIndex == materials.materialInUse) return;
            BuildsMaterialInfo info = materials.materialsList[materials.materialInUse];
            if (!CanPay(info)) { Sound("Cancel"); return; }
            foreach (BuildsMaterialInfo.ItemMaterial m in info.itemMaterialList) InventoryManager.instance.RemoveItemFromInv(m.itemInfo, m.quantityNeeded);
            custom.SetNewMaterial(materials.materialInUse, info.footstepsSoundIndex);
            custom.inPreview = false;
            Sound(info.sfx_SetMaterial);
        }

        public void ChangeColorBuildingPart()
        {
            BuildCustomizer custom = TargetCustomizer();
            BuildsMaterialManager materials = BuildsMaterialManager.instance;
            if (custom == null || materials == null || custom.materialColorIndex == materials.colorInUse) return;
            if (!CanColor(custom, materials.colorInUse)) { Sound("Cancel"); return; }
            custom.SetNewColor(materials.colorInUse);
            Sound(materials.materialsList[custom.materialIndex].sfx_SetMaterial);
        }

        public void RemoveColorBuildingPart()
        {
            BuildCustomizer custom = TargetCustomizer();
            if (custom == null || BuildsMaterialManager.instance == null || custom.materialColorIndex == 0) return;
            custom.SetNewColor(0);
            Sound(BuildsMaterialManager.instance.materialsList[custom.materialIndex].sfx_SetMaterial);
        }

        void Update()
        {
            if (mode == BuildMode.PLACE) { if (preview == null && selected != null) CreatePreview(); }
            else if (mode >= BuildMode.CHANGEMAT) UpdateHover();
        }

        // The game's GardenItemColl can only clear canBePlaced during Update: it is read and re-armed here after each check,
        // and a placement needs a check made where the preview stands now.
        void LateUpdate()
        {
            if (mode != BuildMode.PLACE || preview == null) return;
            GardenItem item = preview.GetComponent<GardenItem>();
            bool ok = item == null || item.canBePlaced;
            bool moved = MovePreview();
            previewValid = ok && !moved;
            if (item != null) item.canBePlaced = true;
        }

        void CreatePreview()
        {
            preview = Instantiate(selected);
            previewValid = false;
            GardenItem item = preview.GetComponent<GardenItem>();
            if (item != null) item.onPreviewBuildEvent?.Invoke();
            MovePreview();
        }

        void ClearPreview()
        {
            // Hidden at once: the destroy waits for the frame's end, and a dismantle in between must not aim at it.
            if (preview != null) { preview.gameObject.SetActive(false); Destroy(preview.gameObject); }
            preview = null;
            previewValid = false;
        }

        // True when the preview changed place, rotation or visibility.
        bool MovePreview()
        {
            GameObject go = preview.gameObject;
            if (!Aim(out RaycastHit hit))
            {
                if (go.activeSelf) go.SetActive(false);
                return true;
            }
            bool moved = !go.activeSelf;
            if (moved) go.SetActive(true);
            // Only x and z are snapped, to a fixed grid; Easy Build System also snaps a part to
            // the sockets of parts already placed, which this stub has none of.
            Vector3 pos = new Vector3(Snap(hit.point.x), hit.point.y, Snap(hit.point.z));
            GardenItemInfo info = selected != null ? selected.GetGeneralSettings.gardenItemInfo : null;
            if (info != null) pos += info.placeOffset;
            Quaternion rot = Quaternion.Euler(0, previewYaw, 0);
            moved |= preview.transform.position != pos || preview.transform.rotation != rot;
            preview.transform.position = pos;
            preview.transform.rotation = rot;
            return moved;
        }

        float Snap(float v) => gridSize > 0 ? Mathf.Round(v / gridSize) * gridSize : v;

        // First solid hit along the main camera's view within the player's build reach, the preview excepted.
        bool Aim(out RaycastHit hit)
        {
            hit = default;
            Camera cam = Camera.main;
            if (cam == null) return false;
            float reach = PlayerGardenInventory.instance != null ? PlayerGardenInventory.instance._distanceToPlace : raycastDistance;
            int mask = raycastLayers != 0 ? (int)raycastLayers : LayerMask.GetMask("Solid", "Floor", "Build", "BuildPart");
            RaycastHit[] hits = Physics.RaycastAll(cam.transform.position, cam.transform.forward, reach, mask, QueryTriggerInteraction.Ignore);
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            foreach (RaycastHit h in hits)
                if (preview == null || !h.collider.transform.IsChildOf(preview.transform)) { hit = h; return true; }
            return false;
        }

        BuildingPart TargetPart() => Aim(out RaycastHit h) ? h.collider.GetComponentInParent<BuildingPart>() : null;

        BuildCustomizer TargetCustomizer() { BuildingPart part = TargetPart(); return part != null ? part.GetComponent<BuildCustomizer>() : null; }

        static bool CanPay(BuildsMaterialInfo info)
        {
            if (InventoryManager.instance == null) return false;
            foreach (BuildsMaterialInfo.ItemMaterial m in info.itemMaterialList)
                if (InventoryManager.instance.QuantityInInv(m.itemInfo.itemID) < m.quantityNeeded) return false;
            return true;
        }

        static bool CanColor(BuildCustomizer custom, int color)
        {
            BuildsMaterialInfo info = BuildsMaterialManager.instance.materialsList[custom.materialIndex];
            return info.canRecolor && color >= 0 && color < info.materialsTextureList.Length;
        }

        static void Sound(string name) { if (AudioManager2.instance != null && !string.IsNullOrEmpty(name)) AudioManager2.instance.PlaySound(name); }

        // While a restyle tool aims at a build, the build shows the would-be material or colour until the aim leaves it.
        void UpdateHover()
        {
            BuildCustomizer custom = TargetCustomizer();
            if (ReferenceEquals(custom, hovered)) return;
            EndHover();
            BuildsMaterialManager materials = BuildsMaterialManager.instance;
            if (custom == null || materials == null) return;
            hovered = custom;
            if (mode == BuildMode.CHANGEMAT)
            {
                BuildsMaterialInfo info = materials.materialsList[materials.materialInUse];
                if (custom.PreviewNewMaterial(materials.materialInUse, CanPay(info)) && UI_BuildsMaterialsExtraManager.instance != null)
                    UI_BuildsMaterialsExtraManager.instance.SetupExtraMaterials(info);
            }
            else if (mode == BuildMode.CHANGECOLOR) { if (CanColor(custom, materials.colorInUse)) custom.PreviewNewColor(materials.colorInUse); }
            else custom.PreviewDefaultColor(0);
        }

        void EndHover()
        {
            if (hovered != null)
            {
                if (mode == BuildMode.CHANGEMAT) hovered.ResetPreviewNewMaterial();
                else hovered.ResetPreviewNewColor();
                if (UI_BuildsMaterialsExtraManager.instance != null) UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();
            }
            hovered = null;
        }
    }
}
