/*
 * An orb that is launched at random on Start and then, after delayToGo, is pushed toward targetPos
 * each frame. Within 0.5 units it reports its item index and quantity to its Prop_Bundle once,
 * spawns pooled smoke and destroys itself. SetupOrb must supply the bundle before the orb arrives.
 */
using MyPooler;
using UnityEngine;

public class BundleOrb : MonoBehaviour
{
	public GameObject smokeParticles;

	public Vector3 targetPos;
	public int quantity;
	public int itemIndex;

	public float speed = 800;

	public Rigidbody rb;

	public float initialForce = 300;
	bool canGoToTarget;
	public float delayToGo = 0.5f;

	public Prop_Bundle bundle;

	bool oneTime;

	public SpriteRenderer sp;

	void Start()
	{
		Invoke("EnableCanGoToTarget", delayToGo);

		// A y range of 0.25 to 1 keeps the launch pointing upward, while x and z scatter it
		// sideways.
		rb.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(0.25f, 1f), Random.Range(-1f, 1f)) * initialForce, ForceMode.Impulse);
	}

	public void SetupOrb(Prop_Bundle _bundle, int _itemIndex, Vector3 _pos, int _quantity, Sprite _sprite)
	{
		bundle = _bundle;
		itemIndex = _itemIndex;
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

		// The direction is normalized, so the push does not depend on distance: for example, 800 ×
		// 0.016 s gives about 12.8 per frame.
		rb.AddForce((targetPos - transform.position).normalized * speed * Time.deltaTime);

		if (Vector3.Distance(transform.position, targetPos) < 0.5f)
		{
			// oneTime stops a second report, because Destroy only takes effect at the end of the
			// frame.
			if (!oneTime)
			{
				oneTime = true;
				bundle.AddItemToBundle(this, itemIndex, quantity);
				// Only the rotation of smokeParticles is used; the effect itself comes from the
				// pool.
				ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, smokeParticles.transform.rotation);
				Destroy(gameObject);
			}
		}
	}
}
