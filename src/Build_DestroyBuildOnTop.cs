/*
 * Finds buildings that overlap a box standing on this part and asks each one's GardenItem to
 * dismantle itself with a delay.
 */
using EasyBuildSystem.Features.Runtime.Buildings.Part;
using UnityEngine;

public class Build_DestroyBuildOnTop : MonoBehaviour
{
	public BuildingPart buildingPart;

	public void DestroyBuildsOnTop()
	{
		// OverlapBox takes half extents. The horizontal extents are cut to 70% of the model bounds
		// so the box stays inside the footprint, while the height comes from the obstacle bounds.
		Vector3 _boxSize = new Vector3(buildingPart.GetModelSettings.ModelBounds.extents.x * 0.7f,
			buildingPart.GetModelSettings.ModelBoundsObstacles.extents.y,
			buildingPart.GetModelSettings.ModelBounds.extents.z * 0.7f);

		Vector3 _centerHeigthOffset = new Vector3(0, buildingPart.GetModelSettings.ModelBoundsObstacles.center.y, 0);

		// The box turns with the part and only hits colliders on the "Build" layer.
		Collider[] _coll = Physics.OverlapBox(transform.position + _centerHeigthOffset, _boxSize, transform.rotation, LayerMask.GetMask("Build"));

		foreach (var item in _coll)
		{
			GardenItem _garden = item.GetComponent<GardenItem>();

			// A collider with no GardenItem on its own GameObject is ignored.
			if (_garden != null)
			{
				_garden.DelayDismantleStructure();
			}
		}
	}
}
