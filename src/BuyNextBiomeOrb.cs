/*
 * Works like a bundle orb but carries only a quantity. It is launched at random, steered toward
 * targetPos after delayToGo, and within 0.5 units reports the quantity once to its
 * Prop_BuyNextBiomePart before spawning smoke and destroying itself.
 */
using MyPooler;
using UnityEngine;

public class BuyNextBiomeOrb : MonoBehaviour
{
	public GameObject smokeParticles;

	public Vector3 targetPos;
	public int quantity;

	public float speed = 800;

	public Rigidbody rb;

	public float initialForce = 300;
	bool canGoToTarget;
	public float delayToGo = 0.5f;

	public Prop_BuyNextBiomePart bundle;

	bool oneTime;

	public SpriteRenderer sp;

	void Start()
	{
		Invoke("EnableCanGoToTarget", delayToGo);

		// A y range of 0.25 to 1 keeps the launch pointing upward.
		rb.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(0.25f, 1f), Random.Range(-1f, 1f)) * initialForce, ForceMode.Impulse);
	}

	public void SetupOrb(Prop_BuyNextBiomePart _bundle, Vector3 _pos, int _quantity, Sprite _sprite)
	{
		bundle = _bundle;
		targetPos = _pos;
		quantity = _quantity;
		sp.sprite = _sprite;
		
	}

	void EnableCanGoToTarget()
	{
		canGoToTarget = true;
	}

	void Update()
	{
		if (!canGoToTarget)
		{
			return;
		}

		// A normalized direction gives a steady push of speed × deltaTime, whatever the distance.
		rb.AddForce((targetPos - transform.position).normalized * speed * Time.deltaTime);

		if (Vector3.Distance(transform.position, targetPos) < 0.5f)
		{
			// The guard makes the report happen once before the deferred Destroy takes effect.
			if (!oneTime)
			{
				oneTime = true;
				bundle.AddItemToBundle(this, quantity);
				ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, smokeParticles.transform.rotation);
				Destroy(gameObject);
			}
		}
	}
}
