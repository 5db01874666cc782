/*
 * Cycles a placed build between searching and attacking. In Searching, after every random
 * timeToSearch interval it looks within radius for a resource whose propName matches a
 * compatibleProps entry, and failing that for another chargeable build. The first match gets a
 * line drawn from the orb and a random charge time. In Attacking, once the charge time runs out, a
 * matched resource is replaced by its entry's prefab and destroyed, or the build's full-charge
 * event fires. The line then hides and Searching resumes.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Build_Electrifier : MonoBehaviour
{
	private void Start()
	{
		// The same radius drives both the range display and build electrifying.
		this.build_RangeConfig.radius = this.radius;
		this.build_ElectrifyBuilds.radius = this.radius;
	}

	private void Update()
	{
		if (!this.gardenItem.objectPlaced)
		{
			return;
		}
		switch (this.state)
		{
		case Build_Electrifier.State.Searching:
			this.Update_Searching();
			return;
		case Build_Electrifier.State.Attacking:
			this.Update_Attacking();
			return;
		default:
			return;
		}
	}

	private void Update_Searching()
	{
		this._timeToSearch -= Time.deltaTime;
		if (this._timeToSearch <= 0f)
		{
			this._timeToSearch = UnityEngine.Random.Range(this.timeToSearch.x, this.timeToSearch.y);
			Collider[] array = Physics.OverlapSphere(base.transform.position, this.radius, this.interactMask);
			for (int i = 0; i < array.Length; i++)
			{
				TakeOutResource component = array[i].GetComponent<TakeOutResource>();
				if (component != null)
				{
					for (int j = 0; j < this.compatibleProps.Length; j++)
					{
						if (this.compatibleProps[j].compatiblePropName == component.propName)
						{
							this._timeToCharge = UnityEngine.Random.Range(this.timeToCharge.x, this.timeToCharge.y);
							this.currPropIndex = j;
							this.currentResource = component;
							this.lr.gameObject.SetActive(true);
							this.lr.SetPosition(0, this.orbTrans.position);
							this.lr.SetPosition(1, this.currentResource.transform.position + new Vector3(0f, 0.3f, 0f));
							this.state = Build_Electrifier.State.Attacking;
							return;
						}
					}
				}
			}
			// Builds are checked only when no compatible resource was found, and this build itself
			// is skipped.
			foreach (Collider collider in Physics.OverlapSphere(base.transform.position, this.radius, this.buildMask))
			{
				Build_ChargeByOthers component2 = collider.GetComponent<Build_ChargeByOthers>();
				if (component2 != null && component2.canCharge && component2.gameObject != base.gameObject)
				{
					this._timeToCharge = UnityEngine.Random.Range(this.timeToCharge.x, this.timeToCharge.y);
					this.currentBuild = component2;
					this.lr.gameObject.SetActive(true);
					this.lr.SetPosition(0, this.orbTrans.position);
					this.lr.SetPosition(1, this.currentBuild.transform.position + new Vector3(0f, 0.3f, 0f));
					this.state = Build_Electrifier.State.Attacking;
					return;
				}
			}
		}
	}

	private void Update_Attacking()
	{
		this._timeToCharge -= Time.deltaTime;
		if (this._timeToCharge <= 0f)
		{
			if (this.currentResource != null)
			{
				this.doSimpleTween.Tween();
				// The replacement takes the old prop's position, rotation and parent, and keeps
				// its shiny state.
				GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.compatibleProps[this.currPropIndex].propToReplaceGO, this.currentResource.transform.position, this.currentResource.transform.rotation);
				gameObject.transform.SetParent(this.currentResource.transform.parent);
				if (this.currentResource.shiny)
				{
					gameObject.GetComponent<TakeOutResource>().ConvertToShiny(null, this.gardenItem.IPG.isleGenerators[0].shinyParticlesGO);
				}
				AudioManager2.instance.PlaySound_Local("Build_Electrifier_ChargeProp", this.currentResource.transform.position, 1f, 10f);
				MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", this.currentResource.transform.position, Quaternion.identity);
				UnityEngine.Object.Destroy(this.currentResource.gameObject);
			}
			if (this.currentBuild != null)
			{
				this.doSimpleTween.Tween();
				this.currentBuild.onFullChargeEvent.Invoke();
				AudioManager2.instance.PlaySound_Local("Build_Electrifier_ChargeProp", this.currentBuild.transform.position, 1f, 10f);
				MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", this.currentBuild.transform.position, Quaternion.identity);
				// Clears the build target so the next cycle starts without it.
				this.currentBuild = null;
			}
			this.lr.gameObject.SetActive(false);
			this.state = Build_Electrifier.State.Searching;
		}
	}

	/// <summary>
	/// Minimum and maximum seconds between searches, limited to 1 to 4 in the inspector.
	/// </summary>
	[MinMaxSlider(1f, 4f)]
	public Vector2 timeToSearch;

	public float _timeToSearch;

	/// <summary>
	/// Minimum and maximum seconds of charging before the target is converted.
	/// </summary>
	[MinMaxSlider(1f, 10f)]
	public Vector2 timeToCharge;

	public float _timeToCharge;

	public float radius;

	public LayerMask interactMask;

	public LayerMask buildMask;

	public DoSimpleTween doSimpleTween;

	public Build_Electrifier.CompatibleProp[] compatibleProps;

	public GardenItem gardenItem;

	private TakeOutResource currentResource;

	public Build_ChargeByOthers currentBuild;

	public LineRenderer lr;

	public Transform orbTrans;

	public Interactable interactable;

	/// <summary>
	/// Index of the matched compatibleProps entry, used to pick the replacement prefab.
	/// </summary>
	private int currPropIndex;

	public Build_RangeConfig build_RangeConfig;

	public Build_ElectrifyBuilds build_ElectrifyBuilds;

	public Build_Electrifier.State state;

	public Block[] nearBlocks;

	public enum State
	{
		Searching,
		Attacking
	}

	/// <summary>
	/// Pairs a resource prop name with the prefab that replaces it.
	/// </summary>
	[Serializable]
	public class CompatibleProp
	{
		public string compatiblePropName;

		public GameObject propToReplaceGO;
	}
}
