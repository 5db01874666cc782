using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000245 RID: 581
public class Build_Breaker : MonoBehaviour
{
	// Token: 0x06001752 RID: 5970 RVA: 0x0009F398 File Offset: 0x0009D598
	private void Start()
	{
		// Copies this building's radius into the range config so the shown range matches the
		// search sphere.
		this.build_RangeConfig.radius = this.radius;
		this.gardenItem = base.GetComponent<GardenItem>();
    }

	// Token: 0x06001753 RID: 5971 RVA: 0x0009F3FA File Offset: 0x0009D5FA
	private void Update()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		switch (this.state)
		{
			case Build_Breaker.State.Searching:
				this.Update_Searching();
				return;
			case Build_Breaker.State.Attacking:
				this.Update_Attacking();
				return;
			default:
				return;
		}
	}

	// Token: 0x06001754 RID: 5972 RVA: 0x0009F438 File Offset: 0x0009D638
	private void Update_Searching()
	{
		// One timer drives both searching and attacking, so the first hit waits a fresh random
		// delay after the target is locked.
		this._timeToBreak -= Time.deltaTime;
		if (this._timeToBreak <= 0f)
		{
			this._timeToBreak = UnityEngine.Random.Range(this.timeToBreak.x, this.timeToBreak.y);
			// The loop does not break, so when several resources are in range the last collider
			// returned wins the target.
			foreach (Collider collider in Physics.OverlapSphere(base.transform.position, this.radius, this.interactMask))
			{
				TakeOutResource component = collider.GetComponent<TakeOutResource>();
				if (component != null)
				{
					this.currentResource = component;
					// Damage is a fifth of the resource's health at lock time, then clamped; with
					// health 80 that gives 16, clamped to 10 when min and max are both 10.
					this.currDamage = (float)this.currentResource.health * 0.2f;
					this.currDamage = Mathf.Clamp(this.currDamage, this.minDamage, this.maxDamage);
					this.lr.gameObject.SetActive(true);
					this.lr.SetPosition(0, this.orbTrans.position); 
					// The beam end is raised 0.3 units above the resource's pivot.
					this.lr.SetPosition(1, this.currentResource.transform.position + new Vector3(0, 0.3f, 0));
					this.state = Build_Breaker.State.Attacking;
				}
			}
		}
	}

	// Token: 0x06001755 RID: 5973 RVA: 0x0009F54C File Offset: 0x0009D74C
	private void Update_Attacking()
	{
		this._timeToBreak -= Time.deltaTime;
		if (this._timeToBreak <= 0f)
		{
			this._timeToBreak = UnityEngine.Random.Range(this.timeToBreak.x, this.timeToBreak.y);
			// A destroyed target compares equal to null under Unity's object equality, which drops
			// the beam and returns to searching.
			if (this.currentResource != null)
			{
				this.doSimpleTween.Tween();
				// Drops spawn only on the hit that finishes the resource; earlier hits only tween.
				if (this.currentResource.TryTakeOut_Structure(this.currDamage))
				{
					this.currentResource.SpawnDrops(1f);
					this.lr.gameObject.SetActive(false);
					this.state = Build_Breaker.State.Searching;
				}

			}
			else
			{
				this.lr.gameObject.SetActive(false);
				this.state = Build_Breaker.State.Searching;
			}

		}
	}

	// Token: 0x04001BFF RID: 7167
	[MinMaxSlider(1f, 4f)]
	public Vector2 timeToBreak;

	// Token: 0x04001C00 RID: 7168
	public float _timeToBreak;

	// Token: 0x04001C01 RID: 7169
	public float radius;

	// Token: 0x04001C02 RID: 7170
	public LayerMask interactMask;

	// Token: 0x04001C03 RID: 7171
	public DoSimpleTween doSimpleTween;

	// Token: 0x04001C04 RID: 7172
	private GardenItem gardenItem;

	// Token: 0x04001C05 RID: 7173
	private TakeOutResource currentResource;

	// Token: 0x04001C06 RID: 7174
	public LineRenderer lr;

	// Token: 0x04001C09 RID: 7177
	public Transform orbTrans;

	// Token: 0x04001C0A RID: 7178
	public Interactable interactable;

	// Token: 0x04001C0D RID: 7181
	private float currDamage;

	// Token: 0x04001C0E RID: 7182
	public int minDamage = 10;

	// Token: 0x04001C0F RID: 7183
	public int maxDamage = 10;

	// Token: 0x04001C11 RID: 7185
	public Build_RangeConfig build_RangeConfig;

	// Token: 0x04001C12 RID: 7186
	public List<ItemInfo> itemsInDrill = new List<ItemInfo>();

	// Token: 0x04001C13 RID: 7187
	public Build_Breaker.State state;

	// Token: 0x04001C14 RID: 7188
	public Block[] nearBlocks;

	// Token: 0x0200075B RID: 1883
	public enum State
	{
		// Token: 0x0400321C RID: 12828
		Searching,
		// Token: 0x0400321D RID: 12829
		Attacking
	}

}
