/*
 * Lets the player sleep in a placed bed. OpenCraftMenu speeds up the day-night clock, moves the
 * camera and starts the Sleeping coroutine. That coroutine restarts itself after each one-second
 * pass, turning stamina into energy or bonus energy until the player stops or stamina runs low.
 * StopSleeping undoes the time speed and camera changes. Sleeping also holds a separate ending
 * path: it sets inMenu to 18 by day and starts the final animation once night comes.
 */
using System;
using System.Collections;
using I2.Loc;
using TelviVel.FirstPersonController;
using UnityEngine;

public class Build_Bed : MonoBehaviour
{
	private void Start()
	{
		this.gardenItem = base.GetComponent<GardenItem>();
	}

	public void OpenCraftMenu()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		// Any value other than -1 means another menu is open, so the bed does nothing.
		if (PlayerGarden.instance.inMenu != -1)
		{
			return;
		}
		// Sleeping is refused at or below 4% of maximum stamina, the same threshold Sleeping uses
		// to wake the player and UpdateKeyTips uses to hide the hint.
		if (PlayerGarden.instance.statCurrStamina <= PlayerGarden.instance.statMaxStamina * 0.04f)
		{
			DeathManager.instance.DoFlash(1);
			AudioManager2.instance.PlaySound("cancel");
			return;
		}
		// The sleeping flag stops a second interaction from starting a parallel coroutine.
		if (!this.sleeping)
		{
			this.sleeping = true;
			base.StartCoroutine("Sleeping");
			DayNightCycle.instance.SetTimeSpeed(20f);
			CameraController.instance.SetCamDestination(this.camTrans.transform, 10f);
			AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
			UI_BedManager.instance.ToggleMenu(true, this);
			AudioManager2.instance.PlaySound("Build_Bed_GoToBed");
		}
	}

	private IEnumerator Sleeping()
	{
		// When this condition holds the coroutine switches to the ending path, and inMenu 18 skips
		// the regeneration below on every later pass.
		if (InventoryManager.instance.itemsInInv[299] >= 1 && DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Day && !SaveDataGarden.instance.weReachedTheFinal)
		{
			NoUIMode.instance.ToggleOffCanvas();
			PlayerGarden.instance.inMenu = 18;
			MusicManager.instance.finalSongVol = 1f;
			PetManager.instance.firstPet.SitNextToBedToSleep();
			SteamIntegration.instance.UnlockAchievement("Finally free", 45);
		}
		if (DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Day)
		{
			SteamIntegration.instance.UnlockAchievement("Sleeping owl", 24);
		}
		yield return new WaitForSeconds(1f);
		// Each regeneration pass costs 2% of maximum stamina: with a maximum of 100, each pass
		// removes 2, and the player is woken once current stamina is 4 or less.
		if (PlayerGarden.instance.inMenu != 18)
		{
			// Regular energy is filled while maximum stamina is below total energy; otherwise
			// bonus energy is added until it reaches bonusMaxEnergy.
			if (PlayerGarden.instance.statMaxStamina < PlayerGarden.instance.statTotalEnergy)
			{
				// By day, with nothing on the Solid or Floor layers within 200 units above the
				// bed, the gain is halved.
				if (DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Day && !Physics.Raycast(base.transform.position, Vector3.up, 200f, LayerMask.GetMask(new string[]
				{
					"Solid",
					"Floor"
				})))
				{
					PlayerGarden.instance.AddStat_Energy(PlayerGarden.instance.statTotalEnergy * (this.baseEnergyPercent / 2f));
				}
				else
				{
					PlayerGarden.instance.AddStat_Energy(PlayerGarden.instance.statTotalEnergy * this.baseEnergyPercent);
				}
				float num = PlayerGarden.instance.statMaxStamina * 0.02f;
				PlayerGarden.instance.AddStat_Stamina(-num);
				AudioManager2.instance.PlaySound("Build_Bed_Sleep");
			}
			else if (PlayerGarden.instance.statMaxStamina >= PlayerGarden.instance.statTotalEnergy && PlayerGarden.instance.statBonusEnergy < (float)this.bonusMaxEnergy)
			{
				if (DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Day && !Physics.Raycast(base.transform.position, Vector3.up, 200f, LayerMask.GetMask(new string[]
				{
					"Solid",
					"Floor"
				})))
				{
					PlayerGarden.instance.AddStat_BonusEnergy(PlayerGarden.instance.statTotalEnergy * this.bonusEnergyPercent / 2f);
				}
				else
				{
					PlayerGarden.instance.AddStat_BonusEnergy(PlayerGarden.instance.statTotalEnergy * this.bonusEnergyPercent);
				}
				float num2 = PlayerGarden.instance.statMaxStamina * 0.02f;
				PlayerGarden.instance.AddStat_Stamina(-num2);
				AudioManager2.instance.PlaySound("Build_Bed_Sleep_Bonus");
			}
			if (PlayerGarden.instance.statCurrStamina <= PlayerGarden.instance.statMaxStamina * 0.04f)
			{
				DeathManager.instance.DoFlash(1);
				UI_BedManager.instance.CloseMenu();
				this.StopSleeping();
			}
		}
		else if (InventoryManager.instance.itemsInInv[299] >= 1 && DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Night)
		{
			this.sleeping = false;
			base.StopCoroutine("Sleeping");
			DayNightCycle.instance.SetTimeSpeed(1f);
			NoUIMode.instance.ToggleOnlyGeneralCanvas();
			PlayerGarden.instance.inMenu = 18;
			print("its dawn so make the final animation");
			FinalManager.instance.StartFinalAnimation();
		}
		// Restarting by name keeps the loop going one pass per second, and StopSleeping ends it
		// through the same name.
		if (this.sleeping)
		{
			base.StartCoroutine("Sleeping");
		}
		yield break;
	}

	public void StopSleeping()
	{
		// This does not close the bed menu; the low-stamina path in Sleeping calls CloseMenu
		// itself before calling this.
		this.sleeping = false;
		base.StopCoroutine("Sleeping");
		DayNightCycle.instance.SetTimeSpeed(1f);
		CameraController.instance.ResetCamDest(10f);
		FirstPersonControllerAudio.instance.DoFootstepSound();
	}

	public void UpdateKeyTips()
	{
		// The hint appears only above the same 4% stamina threshold that OpenCraftMenu checks.
		if (PlayerGarden.instance.statCurrStamina > PlayerGarden.instance.statMaxStamina * 0.04f)
		{
			string translation_TermIfNull = LocalizationManager.GetTranslation_TermIfNull("Actions/Interact", "Interact");
			this.interactable.interactHint = translation_TermIfNull;
			return;
		}
		this.interactable.interactHint = "";
	}

	[Range(0f, 1f)]
	public float baseEnergyPercent = 1f;

	[Range(0f, 100f)]
	public int bonusMaxEnergy = 25;

	[Range(0f, 1f)]
	public float bonusEnergyPercent = 3f;

	private GardenItem gardenItem;

	public Transform camTrans;

	public bool sleeping;

	public Vector3 offsetOfPetToSleep;

	public Interactable interactable;
}
