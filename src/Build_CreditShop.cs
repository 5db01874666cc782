/*
 * Credit-shop build that opens the shop menu once placed, if the manager allows it. Each time the
 * menu opens, it checks whether any upgrade is affordable, stores that on the manager and switches
 * the particles and sound of every registered shop to match.
 */
using UnityEngine;

public class Build_CreditShop : MonoBehaviour
{
	private void Start()
	{
		this.gardenItem = base.GetComponent<GardenItem>();
	}

	/// <summary>
	/// Restores the effects from the flag stored on the manager at the last opening.
	/// </summary>
	public void LoadData()
	{
		if (UI_CreditShopManager.instance.canBuySkills)
		{
			this.ToggleEffects(true);
		}
	}

	public void OpenCraftMenu()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		// A refused open still bounces and plays a cancel sound.
		if (!UI_CreditShopManager.instance.WeCanOpenBuildShop())
		{
			this.doSimpleTween.Tween();
			AudioManager2.instance.PlaySound("Cancel");
			return;
		}
		this.doSimpleTween.Tween();
		AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
		UI_CreditShopManager.instance.ToggleMenu(true, this);
		bool flag = UI_CreditShopManager.instance.CanBuyAnyUpgrade();
		UI_CreditShopManager.instance.canBuySkills = flag;
		for (int i = 0; i < UI_CreditShopManager.instance.build_CreditShops.Count; i++)
		{
			UI_CreditShopManager.instance.build_CreditShops[i].ToggleEffects(flag);
		}
	}

	public void MakeBounce()
	{
		this.doSimpleTween.Tween();
	}

	public void AddToShopsList()
	{
		UI_CreditShopManager.instance.AddSkillShop(this);
	}

	public void RemoveToShopsList()
	{
		UI_CreditShopManager.instance.RemoveSkillShop(this);
	}

	/// <summary>
	/// Playing particles are not restarted, and stopped ones are not stopped again.
	/// </summary>
	public void ToggleEffects(bool _state)
	{
		if (_state)
		{
			for (int i = 0; i < this.particles.Length; i++)
			{
				if (!this.particles[i].isPlaying)
				{
					this.particles[i].Play();
				}
			}
			this.sfx_CanBuy.Play();
			return;
		}
		for (int j = 0; j < this.particles.Length; j++)
		{
			if (this.particles[j].isPlaying)
			{
				this.particles[j].Stop();
			}
		}
		this.sfx_CanBuy.Stop();
	}

	public DoSimpleTween doSimpleTween;

	public AudioSource sfx_CanBuy;

	public ParticleSystem[] particles;

	private GardenItem gardenItem;
}
