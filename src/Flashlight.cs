/*
 * Tracks the camera flash's photo charge and spare batteries and keeps their UI text and bar in
 * step. Taking a photo spends one charge and briefly turns on the flash and enemy sight.
 * Recharging spends a battery to refill the charge and reports a sound of intensity 12 at this
 * position to PlayerMental. ResetNewFlashlight sets the charge and battery limits from dungeon
 * perks.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Flashlight : MonoBehaviour
{
    public static Flashlight instance;

    public int batteries;

    public int maxBatteries = 3;

    public int maxPhotos = 5;

    public float charge = 10f;

    public RectTransform maxPhotosTrans;

    public TextMeshProUGUI batteriesInInvText;

    public ProgressBarPro chargeBar;

    [Space()]
    public GameObject flashLight;
    public PlayerSeeEnemies playerSeeEnemies;

    [Space()]
    public Vector3 offset;
    private GameObject cam;
    public float speedFollow;

    private void Awake() {
        instance = this;
    }

    void Start()
    {
        cam = Camera.main.gameObject;

        offset = transform.position - cam.transform.position;
    }

    void Update()
    {
    }

    private void UpdateMaxPhotos()
    {
        // Width grows by 32 units per photo: 5 photos give a 160 by 64 rect.
        int h = 32 * maxPhotos;

        maxPhotosTrans.sizeDelta = new Vector2(h, 64);
    }

    public void AddBattery()
    {
        AudioManager2.instance.PlaySound("Player_AddBattery");

        batteries += 1;

        batteriesInInvText.text = batteries.ToString() + "/" + maxBatteries.ToString();
    }

    public void RmoveBattery(int _quantity)
    {
        AudioManager2.instance.PlaySound("Player_AddBattery");

        batteries -= _quantity;

        batteriesInInvText.text = batteries.ToString() + "/" + maxBatteries.ToString();
    }

    public void RechargeCamera()
    {
        AudioManager2.instance.PlaySound("Player_RechargeCamera");

        batteries -= 1;

        batteriesInInvText.text = batteries.ToString() + "/" + maxBatteries.ToString();

        charge = maxPhotos;

        // Charge equals maxPhotos here, so the bar shows full (1).
        chargeBar.SetValue(charge / maxPhotos, false);

        PlayerMental.instance.AddSoundIntensity(this.transform.position, 12f);
    }

    public void DoPhoto()
    {
        AudioManager2.instance.PlaySound("Player_DoPhoto");

        charge -= 1;

        chargeBar.SetValue(charge / maxPhotos, false);

        flashLight.SetActive(true);

        playerSeeEnemies.Toggle(true);

        // The flash and enemy sight stay on for 0.25 s, then ResetFlashLight turns both off.
        Invoke("ResetFlashLight", 0.25f);
    }

    private void ResetFlashLight()
    {
        playerSeeEnemies.Toggle(false);
        flashLight.SetActive(false);
    }

    public void ResetNewFlashlight()
    {
        // Perk 7 adds charge above maxPhotos, so the bar can read over 1: perk level 2 gives 7/5 =
        // 1.4.
        charge = maxPhotos + DungeonEvolver.instance.GetPerk_Int(7);

        maxBatteries = 3 + DungeonEvolver.instance.GetPerk_Int(1);

        // Starting batteries come from perk 8, held between 0 and the perk-raised maximum.
        batteries = Mathf.Clamp(DungeonEvolver.instance.GetPerk_Int(8), 0, maxBatteries);

        batteriesInInvText.text = batteries.ToString() + "/" + maxBatteries.ToString();

        chargeBar.SetValue(charge / maxPhotos, false);
    }
}
