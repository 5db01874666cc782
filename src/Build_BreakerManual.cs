using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

// Token: 0x02000246 RID: 582
public class Build_BreakerManual : MonoBehaviour
{
	// Token: 0x06001758 RID: 5976 RVA: 0x0009F5F4 File Offset: 0x0009D7F4
	private void Start()
	{
		this.build_RangeConfig.radius = this.radius;
	}

	// Token: 0x06001759 RID: 5977 RVA: 0x0009F618 File Offset: 0x0009D818
	private void Update()
	{
		// With no energy the breaker freezes in its current state until charged.
		if (!this.canWork)
		{
			return;
		}
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		switch (this.state)
		{
		case Build_BreakerManual.State.Searching:
			this.Update_Searching();
			return;
		case Build_BreakerManual.State.Attacking:
			this.Update_Attacking();
			return;
		default:
			return;
		}
	}

	// Token: 0x0600175A RID: 5978 RVA: 0x0009F674 File Offset: 0x0009D874
	private void Update_Searching()
	{
		// Searching and attacking use separate timers here, unlike the automatic breaker, so
		// search can be faster than striking.
		this._timeToSearch -= Time.deltaTime;
		if (this._timeToSearch <= 0f)
		{
			this._timeToSearch = UnityEngine.Random.Range(this.timeToSearch.x, this.timeToSearch.y);
			foreach (Collider collider in Physics.OverlapSphere(base.transform.position, this.radius, this.interactMask))
			{
				TakeOutResource component = collider.GetComponent<TakeOutResource>();
				if (component != null)
				{
					this.currentResource = component;
					this.currDamage = (float)this.currentResource.health * 0.2f;
					this.currDamage = Mathf.Clamp(this.currDamage, (float)this.minDamage, (float)this.maxDamage);
					this.lr.gameObject.SetActive(true);
					this.lr.SetPosition(0, this.orbTrans.position); 
					this.lr.SetPosition(1, this.currentResource.transform.position + new Vector3(0, 0.3f, 0));
					this.state = Build_BreakerManual.State.Attacking;
				}
			}
		}
	}

	// Token: 0x0600175B RID: 5979 RVA: 0x0009F78C File Offset: 0x0009D98C
	private void Update_Attacking()
	{
		this._timeToBreak -= Time.deltaTime;
		if (this._timeToBreak <= 0f)
		{
			this._timeToBreak = UnityEngine.Random.Range(this.timeToBreak.x, this.timeToBreak.y);
			if (this.currentResource != null)
			{
				this.doSimpleTween.Tween();
				if (this.currentResource.TryTakeOut_Structure(this.currDamage))
				{
					this.currentResource.SpawnDrops(1f);
					this.lr.gameObject.SetActive(false);
					this.state = Build_BreakerManual.State.Searching;
				}
				// Energy is spent on every strike, including the one that finishes the resource,
				// so a full charge of 25 gives 25 strikes.
				this.UseEnergy();

			}
			else
			{
				this.lr.gameObject.SetActive(false);
				this.state = Build_BreakerManual.State.Searching;
			}

		}
	}

	// Token: 0x0600175C RID: 5980 RVA: 0x0009F894 File Offset: 0x0009DA94
	private void UseEnergy()
	{
		this.energy--;
		// Any spent energy makes the building chargeable by others again.
		this.build_ChargeByOthers.canCharge = true;
		if (this.energy <= 0)
		{
			// At zero the target and beam are cleared and the state reset, so recharging starts
			// with a new search.
			this.canWork = false;
			if (this.energyParticles.isPlaying)
			{
				this.energyParticles.Stop();
			}
			this.currentResource = null;
			this.lr.gameObject.SetActive(false);
			this.state = Build_BreakerManual.State.Searching;
			// Clamps to zero so a later charge adds from empty.
			this.energy = 0;
		}
	}

	// Token: 0x0600175D RID: 5981 RVA: 0x0009F908 File Offset: 0x0009DB08
	public void TryDoAction()
	{
		// A full breaker ignores the action and skips sound and tween.
		if (this.energy >= this.maxEnergy)
		{
			return;
		}
		// A player charge adds a flat 10, capped at max energy; from 20 of 25 it becomes 25 and
		// stops others charging.
		this.energy += 10;
		if (this.energy >= this.maxEnergy)
		{
			this.energy = this.maxEnergy;
			this.build_ChargeByOthers.canCharge = false;
		}
		this.canWork = true;
		if (!this.energyParticles.isPlaying)
		{
			this.energyParticles.Play();
		}
		this.UpdateKeyTips();
		InteractManager.instance.UpdateKeyTips();
		this.doSimpleTween.Tween();
		AudioManager2.instance.PlaySound("Build_Electrifier_AddEnergy");
	}

	// Token: 0x0600175E RID: 5982 RVA: 0x0009F9B3 File Offset: 0x0009DBB3
	public void UpdateKeyTips()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOn_BreakerManual(this.gardenItem, this);
		if (this.energy < this.maxEnergy)
		{
			// The charge hint shows only while energy is below max; a full breaker shows no hint.
			this.interactable.interactHint = LocalizationManager.GetTranslation_TermIfNull("Actions/Charge", "Charge");
			return;
		}
		this.interactable.interactHint = "";
	}

	// Token: 0x0600175F RID: 5983 RVA: 0x0009F9F4 File Offset: 0x0009DBF4
	public void HideViewPanel()
	{
		UI_ExtraBuildsPanelsManager.instance.ToggleOff_Energy();
	}

	// Token: 0x06001760 RID: 5984 RVA: 0x0009FA00 File Offset: 0x0009DC00
	public void SaveData()
	{
		// Keys combine the item name and build id so each placed breaker saves its own energy.
		this.gardenItem.es3File.Save<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_BreakerManual_Energy", this.energy);
	}

    // Token: 0x06001761 RID: 5985 RVA: 0x0009FA54 File Offset: 0x0009DC54
    public void LoadData()
    {
        // A missing key loads as full energy, so a new building starts charged.
        this.energy = this.gardenItem.es3File.Load<int>(this.gardenItem.IG_NAME + this.gardenItem.IG_BUILD_ID.ToString() + "build_BreakerManual_Energy", this.maxEnergy);
        if(this.energy < this.maxEnergy)
        {
            // canWork is only ever cleared here, never set, so a loaded breaker with energy keeps
            // its default true.
            this.build_ChargeByOthers.canCharge = true;
            if (this.energy <= 0)
            {
                this.canWork = false;
            }
        }

    }

	// Token: 0x06001761 RID: 5985 RVA: 0x0009FA54 File Offset: 0x0009DC54
	public void ChargeByOthers()
	{
		if (this.energy >= this.maxEnergy)
		{
			return;
		}
		// Others add a fifth of max energy rounded; with max 25 that is 5 per charge.
		this.energy += Mathf.RoundToInt((float)this.maxEnergy * 0.2f);
		if (this.energy >= this.maxEnergy)
		{
			this.energy = this.maxEnergy;
			this.build_ChargeByOthers.canCharge = false;
		}
		this.canWork = true;
		if (!this.energyParticles.isPlaying)
		{
			this.energyParticles.Play();
		}


	}

	public void ChargeFullByOthers()
    {
		// Fills to max regardless of the current level, then re-tweens.
		this.energy = this.maxEnergy;
		this.build_ChargeByOthers.canCharge = false;
		this.canWork = true;
		if (!this.energyParticles.isPlaying)
		{
			this.energyParticles.Play();
		}
		this.doSimpleTween.Tween();
    }

	// Token: 0x04001C15 RID: 7189
	[MinMaxSlider(0.2f, 4f)]
	public Vector2 timeToSearch;

	// Token: 0x04001C16 RID: 7190
	public float _timeToSearch;

	// Token: 0x04001C17 RID: 7191
	[MinMaxSlider(0.2f, 4f)]
	public Vector2 timeToBreak;

	// Token: 0x04001C18 RID: 7192
	public float _timeToBreak;

	// Token: 0x04001C19 RID: 7193
	public float radius;

	// Token: 0x04001C1A RID: 7194
	public LayerMask interactMask;

	// Token: 0x04001C1B RID: 7195
	public int energy;

	// Token: 0x04001C1C RID: 7196
	public DoSimpleTween doSimpleTween;

	// Token: 0x04001C1D RID: 7197
	public GardenItem gardenItem;

	// Token: 0x04001C1E RID: 7198
	private TakeOutResource currentResource;

	// Token: 0x04001C1F RID: 7199
	public LineRenderer lr;

	// Token: 0x04001C22 RID: 7202
	public Transform orbTrans;

	// Token: 0x04001C23 RID: 7203
	public Interactable interactable;

	// Token: 0x04001C25 RID: 7205
	public ParticleSystem energyParticles;

	// Token: 0x04001C26 RID: 7206
	private float currDamage;

	// Token: 0x04001C27 RID: 7207
	public int minDamage = 10;

	// Token: 0x04001C28 RID: 7208
	public int maxDamage = 10;

	// Token: 0x04001C29 RID: 7209
	public int maxEnergy = 25;

	// Token: 0x04001C2A RID: 7210
	public bool canWork = true;

	// Token: 0x04001C2B RID: 7211
	public Build_RangeConfig build_RangeConfig;

	// Token: 0x04001C2C RID: 7212
	public Build_ChargeByOthers build_ChargeByOthers;

	// Token: 0x04001C2D RID: 7213
	public Build_BreakerManual.State state;

	// Token: 0x02000760 RID: 1888
	public enum State
	{
		// Token: 0x0400322B RID: 12843
		Searching,
		// Token: 0x0400322C RID: 12844
		Attacking
	}
}
