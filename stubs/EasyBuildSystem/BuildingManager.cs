// Stand-in for Easy Build System's BuildingManager: the list of buildable parts and removal of placed ones.
using System.Collections.Generic;
using EasyBuildSystem.Features.Runtime.Bases;
using EasyBuildSystem.Features.Runtime.Buildings.Part;

namespace EasyBuildSystem.Features.Runtime.Buildings.Manager
{
    public class BuildingManager : Singleton<BuildingManager>
    {
        public List<BuildingPart> BuildingPartReferences = new List<BuildingPart>();

        public BuildingPart GetBuildingPartByIdentifier(string identifier)
            => BuildingPartReferences.Find(p => p != null && p.GetGeneralSettings.Identifier == identifier);

        // A build is dismantled by its GardenItem (refund, effects, then destroy); other parts are just destroyed.
        public void DestroyBuildingPart(BuildingPart part)
        {
            if (part == null) return;
            GardenItem gardenItem = part.GetComponent<GardenItem>();
            if (gardenItem != null) gardenItem.DismantleStructure();
            else Destroy(part.gameObject);
        }
    }
}
