/*
 * Keeps the equipped weapon's projectile template and its special uses. SetupWeapon creates one
 * bullet from the weapon prefab, configures it, disables it and parents it here. Shoot then clones
 * that template in a coroutine with a random count, spread and delay, and ResetWeapon destroys it.
 * Shoot_ToggleNearLight lights a lamp that fades after a delay. The two charge methods fire events
 * on Build_ChargeByOthers components within 15 units on the Build layer.
 */
using TelviVel.FirstPersonController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerWeaponManager : MonoBehaviour
{
    public static PlayerWeaponManager instance;

    WeaponInfo weaponInfo;
    ItemInfo weaponItemInfo;
    ProjectileMovement _bullet;
    GameObject originalBullet;

    [Header("Near Light")]
    public Light nearLight;
    public float nearLight_delay;

    [Header("ARTIFACT - UKELELE")]
    public GameObject chargeBuildParticlesGO;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        // While the delay is positive the light stays as it is; then it loses 0.25 intensity per
        // second, so 1 fades to 0 in four seconds.
        if(nearLight_delay > 0)
        {
            nearLight_delay -= Time.deltaTime;
            return;
        }

        nearLight.intensity -= Time.deltaTime * 0.25f;
    }

    public void SetupWeapon(ItemInfo _weaponItemInfo)
    {
        weaponItemInfo = _weaponItemInfo;

        // weaponItemInfo is still replaced, so the use-sound methods follow the new item, while
        // weaponInfo and the template stay as before.
        if (weaponItemInfo.weaponInfo == null)
            return;

        weaponInfo = weaponItemInfo.weaponInfo;

        _bullet = Instantiate(weaponInfo.bulletBasePrefab, transform.position, Quaternion.identity);
        _bullet.SetBullet(weaponInfo.projectileInfo);
        originalBullet = _bullet.gameObject;
        // Kept inactive as a template; clones are switched on only after their destination is set.
        originalBullet.SetActive(false);
        originalBullet.transform.SetParent(transform);
    }

    public void ResetWeapon()
    {
        weaponInfo = null;
        _bullet = null;
        Destroy(originalBullet);
    }

    public void Shoot()
    {
        // Started by name, so the string must match the coroutine's name.
        StartCoroutine("_Shoot");
    }

    IEnumerator _Shoot()
    {
        // A float between the two bounds is rounded, e.g. 2 and 4 give 2 to 4 bullets.
        int quantity = Mathf.RoundToInt(Random.Range(weaponInfo.quantityBullets.x, weaponInfo.quantityBullets.y));
        for (int i = 0; i < quantity; i++)
        {
            AudioManager2.instance.PlaySound(weaponInfo.sfx_Shoot);

            var obj = Instantiate(_bullet, transform.position + new Vector3(0, -0.25f, 0), Quaternion.identity);
            Vector3 spread = new Vector3(Random.Range(-weaponInfo.bulletSpreadY.x, weaponInfo.bulletSpreadY.x), Random.Range(-weaponInfo.bulletSpreadX.y, weaponInfo.bulletSpreadX.y));
            // The random offset is added to the forward direction before it becomes the target.
            obj.SetDestination(transform.forward + spread);
            obj.gameObject.SetActive(true);
            yield return new WaitForSeconds(weaponInfo.timeBetweenBullets);
        }
    }

    public void Shoot_ToggleNearLight()
    {
        AudioManager2.instance.PlaySound(weaponItemInfo.useWeaponSound);

        nearLight.intensity = 1f;
        // Full brightness lasts 28 seconds before Update starts fading it.
        nearLight_delay = 28;
    }

    public void Shoot_ChargeNearbyBuilds()
    {
        AudioManager2.instance.PlaySound(weaponItemInfo.useWeaponSound);

        // Any build with Build_ChargeByOthers within 15 units gets a normal charge.
        Collider[] nearColliders= Physics.OverlapSphere(transform.position, 15, LayerMask.GetMask("Build"));
        foreach (var backgroundDude in nearColliders)
        {
            Build_ChargeByOthers buildCharge           = backgroundDude.GetComponent<Build_ChargeByOthers>();
            if(buildCharge != null)
            {
                buildCharge.onChargeEvent.Invoke();
            }
        }
    }

    /// <summary>
    /// Fires the full-charge event instead, with particles one unit above each build and a local
    /// sound; it plays no weapon-use sound.
    /// </summary>
    public void Shoot_ChargeNearbyBuilds_Ukelele()
    {
        Collider[] nearColliders = Physics.OverlapSphere(transform.position, 15, LayerMask.GetMask("Build"));
        foreach (var backgroundDude in nearColliders)
        {
            Build_ChargeByOthers buildCharge = backgroundDude.GetComponent<Build_ChargeByOthers>();
            if (buildCharge != null)
            {
                buildCharge.onFullChargeEvent.Invoke();

                Vector3 tpPos = buildCharge.transform.position;
                Instantiate(chargeBuildParticlesGO, tpPos + new Vector3(0, 1, 0), Quaternion.identity);
                AudioManager2.instance.PlaySound_Local("Item_UkeleleChargeBuild", tpPos, 1, 5);
            }
        }
    }
}
