/*
 * A breakable chest prop whose health, reward credits and loot come from the biome entry picked in
 * SetupChestInfo. SetupChestInfo must run before DamageChest, because it fills dropPool, health
 * and extraRange. Each DamageChest call works out hit damage from the held tool, status effects,
 * upgrades and the click combo, rolls for a crit and updates the shared prop health bar. At zero
 * health it spawns loot for every drop group and destroys itself. Each dropped item is a
 * score-weighted random pick: Setup turns scores into probabilities and GetItemInfo walks them
 * cumulatively.
 */
using System;
using UnityEngine;

public class TresureChest : MonoBehaviour
{
	[Serializable]
	public class ItemDrop
	{
		public ItemInfo itemInfo;

		[HideInInspector]
		public float prob;

		/// <summary>
		/// Relative weight; only its share of the group's total score matters.
		/// </summary>
		public float score = 1f;
	}

	[Serializable]
	public class ItemDropGroup
	{
		[MinMaxSlider(0f, 30f)]
		public Vector2 quantityToSpawn;

		public ItemDrop[] itemPool;
	}

	[Serializable]
	public class GroupBiome
	{
		public string biomeName;

		public ItemDropGroup[] itemPool;

		public int health = 250;
	}

	public string propName;

	public int toolType;

	private int xpWhenDestroy;

	[HideInInspector]
	public int biomeIndex;

	public GroupBiome[] biomeGroups;

	private ItemDropGroup[] dropPool;

	public Animator anim;

	public string SFX_hit;

	public string SFX_death;

	public Vector3 particlesOffset;

	public GameObject particles_hit;

	public GameObject particles_hitCrit;

	private float health = 5f;

	public float currHealth = 5f;

	private float extraRange;

	private PropConfig propConfig;

	private void Start()
	{
		propConfig = GetComponent<PropConfig>();
	}

	public void SetupChestInfo(int _biomeIndex)
	{
		biomeIndex = _biomeIndex;
		if (biomeIndex >= biomeGroups.Length)
		{
			// An index past the end falls back to the last biome.
			biomeIndex = biomeGroups.Length - 1;
		}
		// Scales both health here and drop quantities on death, so tougher chests also drop more.
		extraRange = UnityEngine.Random.Range(0.8f, 1.2f);
		health = Mathf.RoundToInt((float)biomeGroups[biomeIndex].health * extraRange);
		// Credits on destroy use health before the upgrade reduction below. Example: biome health
		// 250, extraRange 1.0 gives 250 credits; upgrade level 2 cuts health by
		// round(250*0.08*2)=40 to 210.
		xpWhenDestroy = Mathf.RoundToInt(health);
		health -= Mathf.RoundToInt((float)health * 0.08f * UpgradesData.instance.GetUpgrade_Int(9));
		currHealth = health;
		dropPool = biomeGroups[biomeIndex].itemPool;
	}

	public void DamageChest()
	{
		// Tool efficiency counts only when the held tool matches this prop's toolType.
		int num = ((InventoryManager.instance.toolIndex != -1 && InventoryManager.instance.toolIndex == toolType) ? InventoryManager.instance.toolItemInfo.efficiency : 0);
		float num2 = 1 + num;
		num2 += (float)StatusManager.instance.GetEffectState_Int(1);
		// Example: efficiency 2 and no effect gives 3; upgrade level 1 makes 3.45; a click combo
		// of 0.5 makes 5.175.
		num2 += num2 * 0.15f * UpgradesData.instance.GetUpgrade_Int(10);
		num2 += num2 * InteractManager.instance.GetClickCombo();
		// Crit chance is 1% plus 4% per upgrade level, plus 10% per level of status effect 0.
		float num3 = 0.01f + UpgradesData.instance.GetUpgrade_Int(6) * 0.04f;
		float num4 = (float)StatusManager.instance.GetEffectState_Int(0) * 0.1f;
		if (UnityEngine.Random.value <= num3 + num4)
		{
			num2 *= 1.5f + UpgradesData.instance.GetUpgrade_Int(7) * 0.12f;
			UnityEngine.Object.Instantiate(particles_hitCrit, base.transform.position + particlesOffset, particles_hit.transform.rotation);
			AudioManager2.instance.PlaySound("Prop_Crit");
		}
		currHealth -= num2;
		anim.Play("Hit", -1, 0f);
		AudioManager2.instance.PlaySound(SFX_hit);
		AudioManager2.instance.PlaySound("Prop_Hit2");
		UnityEngine.Object.Instantiate(particles_hit, base.transform.position + particlesOffset, particles_hit.transform.rotation);
		InteractManager.instance.SetPropName(propName, currHealth, health);
		InteractManager.instance.UpdatePropHealthBar(currHealth, health);
		if (!(currHealth <= 0f))
		{
			return;
		}
		AudioManager2.instance.PlaySound(SFX_death);
		AudioManager2.instance.PlaySound("Prop_Death2");
		for (int i = 0; i < dropPool.Length; i++)
		{
			// Example: a range of 2..4 rolling 3, times extraRange 1.2, rounds to 4; upgrade level
			// 1 adds round(4*0.5)=2, so 6 items spawn.
			int num5 = Mathf.RoundToInt(UnityEngine.Random.Range(dropPool[i].quantityToSpawn.x, dropPool[i].quantityToSpawn.y) * extraRange);
			num5 += Mathf.RoundToInt((float)num5 * 0.5f * UpgradesData.instance.GetUpgrade_Int(19));
			for (int j = 0; j < num5; j++)
			{
				// Each item is drawn separately, so one group can yield mixed items.
				ItemList.instance.SpawnItemPrefab(GetItemInfo(i), base.transform.position, 1);
			}
		}
		InteractManager.instance.ResetPropNameInfo();
		PlayerGarden.instance.AddCredits(xpWhenDestroy);
		MusicManager.instance.AddVolume(1f, 0.5f);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Normalises scores into probabilities. Example: scores 1 and 3 give 0.25 and 0.75. Writes go
	/// into the biomeGroups entries, since dropPool points at those arrays.
	/// </summary>
	private void Setup(int _index)
	{
		float score = 0f;
		for (int i = 0; i < dropPool[_index].itemPool.Length; i++)
		{
			score += dropPool[_index].itemPool[i].score;
		}
		for (int j = 0; j < dropPool[_index].itemPool.Length; j++)
		{
			dropPool[_index].itemPool[j].prob = dropPool[_index].itemPool[j].score / score;
		}
	}

	/// <summary>
	/// Recomputes probabilities on every call, then subtracts them from a random value until it
	/// drops to zero or below. Example: 0.6 minus 0.25 leaves 0.35, minus 0.75 leaves -0.4; the
	/// loop stops at 2, and the decrement selects the second item.
	/// </summary>
	private ItemInfo GetItemInfo(int _index)
	{
		Setup(_index);
		int num = 0;
		float num2 = UnityEngine.Random.Range(0f, 1f);
		while (num2 > 0f)
		{
			num2 -= dropPool[_index].itemPool[num].prob;
			num++;
		}
		num--;
		return dropPool[_index].itemPool[num].itemInfo;
	}
}
