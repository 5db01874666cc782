// Stand-in for Easy Build System's BuildingPart: a buildable part's identifier, its game info and its model bounds.
using System;
using UnityEngine;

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
            public Bounds ModelBounds;
            public Bounds ModelBoundsObstacles;
        }

        [SerializeField] GeneralSettings m_GeneralSettings = new GeneralSettings();
        [SerializeField] ModelSettings m_ModelSettings = new ModelSettings();

        public GeneralSettings GetGeneralSettings => m_GeneralSettings;

        // Bounds left empty are taken from the part's colliders, relative to its position.
        public ModelSettings GetModelSettings
        {
            get
            {
                Collider[] cols = m_ModelSettings.ModelBounds.size == Vector3.zero ? GetComponentsInChildren<Collider>() : new Collider[0];
                if (cols.Length > 0)
                {
                    Bounds b = cols[0].bounds;
                    foreach (Collider c in cols) b.Encapsulate(c.bounds);
                    b.center -= transform.position;
                    m_ModelSettings.ModelBounds = b;
                    if (m_ModelSettings.ModelBoundsObstacles.size == Vector3.zero) m_ModelSettings.ModelBoundsObstacles = b;
                }
                return m_ModelSettings;
            }
        }
    }
}
