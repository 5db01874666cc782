/*
 * A timed loot barrel. At Start it rolls a lifetime between 75% and 100% of duration and builds
 * five drops, each copying a quarter of an item the player already holds. Update counts the
 * lifetime down into the progress bar and removes the barrel with a puff of particles when it runs
 * out, giving nothing. BreakJar spawns every drop aimed at the player, then plays hit sounds,
 * particles and a camera shake before destroying the barrel.
 */
using System.Collections.Generic;
using MyPooler;
using UnityEngine;
using UnityEngine.UI;

public class BarrelInSea : MonoBehaviour
{
	public float duration = 60f;
	public float _duration;
	public Image progressBar;

	public List<ItemDrop> itemDrops;

	private void Start()
	{
		// For example, a duration of 60 gives a lifetime of 45 to 60 seconds.
		_duration = duration * Random.Range(0.75f, 1f);

		for (int i = 0; i < 5; i++)
		{
			int _reps = 0;
			int _itemToDuplicate = 0;
			float _quantity;

			// The loop makes up to 50 random picks for an item the player holds in a positive
			// amount that has canBeDoubledByChest. If no pick succeeds, _itemToDuplicate stays 0
			// and item 0 is used.
			for (; _reps < 50; _reps++)
			{
				int _randomItemIndex = Random.Range(0, InventoryManager.instance.itemsInInv.Length);

				if (InventoryManager.instance.itemsInInv[_randomItemIndex] > 0)
				{
					if (ItemList.instance.itemList[_randomItemIndex].canBeDoubledByChest)
					{
						_itemToDuplicate = _randomItemIndex;
						break;
					}
				}
			}

			// Worked example: 12 held gives 3, and an artifact efficiency of 0.2 adds 0.6 for 3.6,
			// which rounds to 4. A count of zero still yields 1 because of the floor below.
			_quantity = InventoryManager.instance.itemsInInv[_itemToDuplicate] * 0.25f;
			_quantity += (_quantity * ArtifactsManager.instance.GetArtifactEfficiency(3));
			_quantity = Mathf.RoundToInt(_quantity);
			if (_quantity < 1)
			{
				_quantity = 1;
			}

			ItemDrop _itemDrop = new ItemDrop();
			_itemDrop.itemInfo = ItemList.instance.itemList[_itemToDuplicate];
			_itemDrop.itemQuantity = (int)_quantity;
			itemDrops.Add(_itemDrop);
		}
	}

	public void BreakJar()
	{
		// Items are spawned while the barrel's position is still valid, before Destroy at the end
		// of the method.
		SpawnAllItems();

		AudioManager2.instance.PlaySound_Local("Prop_Hit", transform.position, 5, 15);
		AudioManager2.instance.PlaySound_Local("Prop_Hit_Tree", transform.position, 5, 15);
		AudioManager2.instance.PlaySound_Local("Prop_Death", transform.position, 5, 15);

		ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
		CameraShake.instance.Add(0.2f, 0.2f, 0.1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
		Destroy(gameObject);
	}

	void SpawnAllItems()
	{
		for (int i = 0; i < itemDrops.Count; i++)
		{
			GameObject item_Part = ItemList.instance.SpawnItemPrefab(itemDrops[i].itemInfo, transform.position + new Vector3(0, 0.2f, 0), itemDrops[i].itemQuantity);
			item_Part.GetComponent<ItemPrefab>().FirstContact(PlayerGarden.instance.transform);
		}
	}

	private void Update()
	{
		_duration -= Time.deltaTime;
		// The bar starts at 0.75 to 1, because the lifetime is rolled below duration, and falls to
		// 0.
		progressBar.fillAmount = _duration / duration;

		if (_duration < 0)
		{
			ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}

	[System.Serializable]
	public class ItemDrop
	{
		public int itemQuantity;
		public ItemInfo itemInfo;
	}
}
