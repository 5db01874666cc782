// Stand-in for Easy Build System: building parts, their manager and the placer that previews, places, dismantles and paints them.
// It is compiled with the game (Game.csproj), as the package's sources were, because its part settings name the game's GardenItemInfo.
using System;
using System.Collections.Generic;
using EasyBuildSystem.Features.Runtime.Bases;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using EasyBuildSystem.Features.Runtime.Buildings.Part;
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
                if (instance == null) instance = FindObjectOfType<T>();
                return instance;
            }
        }
    }
}

namespace EasyBuildSystem.Features.Runtime.Buildings.Part
{
    public class BuildingPart : MonoBehaviour
    {
        [Serializable]
        public class GeneralSettings
        {
            public string Identifier;
            public GardenItemInfo gardenItemInfo;
        }

        [Serializable]
        public class ModelSettings
        {
            public Bounds ModelBounds = new Bounds(Vector3.zero, Vector3.one);
            public Bounds ModelBoundsObstacles = new Bounds(Vector3.zero, Vector3.one);
        }

        [SerializeField] GeneralSettings m_GeneralSettings = new GeneralSettings();
        [SerializeField] ModelSettings m_ModelSettings = new ModelSettings();
        public GeneralSettings GetGeneralSettings => m_GeneralSettings;
        public ModelSettings GetModelSettings => m_ModelSettings;
    }
}

namespace EasyBuildSystem.Features.Runtime.Buildings.Manager
{
    public class BuildingManager : Singleton<BuildingManager>
    {
        public List<BuildingPart> BuildingPartReferences = new List<BuildingPart>();

        public BuildingPart GetBuildingPartByIdentifier(string identifier) => BuildingPartReferences.Find(p => p != null && p.GetGeneralSettings.Identifier == identifier);

        public void DestroyBuildingPart(BuildingPart part)
        {
            if (part != null) Destroy(part.gameObject);
        }
    }
}

namespace EasyBuildSystem.Features.Runtime.Buildings.Placer
{
    public class BuildingPlacer : Singleton<BuildingPlacer>
    {
        public enum BuildMode { NONE, PLACE, DESTROY, CHANGEMAT, CHANGECOLOR, REMOVECOLOR }

        public float gridSize = 0.5f;
        public float maxDistance = 10f;
        public float rotationStep = 45f;
        BuildMode mode;
        BuildingPart selected, preview;
        float previewAngle;

        public BuildMode GetBuildMode => mode;
        public BuildingPart GetCurrentPreview => preview;

        public void ChangeBuildMode(BuildMode newMode, bool clearPreview = true)
        {
            mode = newMode;
            if (clearPreview && preview != null) { Destroy(preview.gameObject); preview = null; }
        }

        public void SelectBuildingPart(BuildingPart part)
        {
            selected = part;
            if (preview != null) { Destroy(preview.gameObject); preview = null; }
        }

        public void RotatePreview(bool clockwise) => previewAngle += clockwise ? rotationStep : -rotationStep;

        bool Aim(int mask, out RaycastHit hit)
        {
            Transform cam = Camera.main != null ? Camera.main.transform : null;
            hit = default;
            return cam != null && Physics.Raycast(cam.position, cam.forward, out hit, maxDistance, mask, QueryTriggerInteraction.Ignore);
        }

        float Snap(float v) => gridSize > 0 ? Mathf.Round(v / gridSize) * gridSize : v;

        void Update()
        {
            if (mode != BuildMode.PLACE || selected == null) return;
            if (!Aim(LayerMask.GetMask("Solid", "Floor", "Build", "BuildPart"), out RaycastHit hit))
            {
                if (preview != null) preview.gameObject.SetActive(false);
                return;
            }
            if (preview == null) preview = Instantiate(selected);
            preview.gameObject.SetActive(true);
            preview.transform.position = new Vector3(Snap(hit.point.x), hit.point.y, Snap(hit.point.z));
            preview.transform.rotation = Quaternion.Euler(0, previewAngle, 0);
        }

        /// <summary>Places the previewed part where the player aims; false when there is nothing to place or it cannot be placed.</summary>
        public bool PlacingBuildingPart()
        {
            if (preview == null || !preview.gameObject.activeSelf) return false;
            GardenItem item = preview.GetComponent<GardenItem>();
            if (item != null && !item.canBePlaced) return false;
            Aim(LayerMask.GetMask("Solid", "Floor", "Build", "BuildPart"), out RaycastHit hit);
            BuildingPart placed = preview;
            preview = null;
            if (item != null) item.PlaceItemToWorld(hit.collider != null ? hit.collider.GetComponentInParent<IsleParentGenerator>() : null);
            return placed != null;
        }

        BuildingPart Target()
        {
            return Aim(LayerMask.GetMask("Build", "BuildPart"), out RaycastHit hit) ? hit.collider.GetComponentInParent<BuildingPart>() : null;
        }

        public void DestroyBuildingPart()
        {
            BuildingPart part = Target();
            if (part != null) BuildingManager.Instance.DestroyBuildingPart(part);
        }

        public void ChangeMaterialBuildingPart()
        {
            BuildCustomizer customizer = Target()?.GetComponentInChildren<BuildCustomizer>();
            if (customizer == null) return;
            BuildsMaterialManager materials = BuildsMaterialManager.instance;
            customizer.SetNewMaterial(materials.materialInUse, materials.materialsList[materials.materialInUse].footstepsSoundIndex);
        }

        public void ChangeColorBuildingPart()
        {
            BuildCustomizer customizer = Target()?.GetComponentInChildren<BuildCustomizer>();
            if (customizer != null) customizer.SetNewColor(BuildsMaterialManager.instance.colorInUse);
        }

        public void RemoveColorBuildingPart()
        {
            BuildCustomizer customizer = Target()?.GetComponentInChildren<BuildCustomizer>();
            if (customizer != null) customizer.SetNewColor(0);
        }
    }
}
