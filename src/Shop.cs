/*
 * Runs a hold-to-buy interaction for a merchant or button. TryBuy starts or stops a hold, and
 * Update advances it according to shopType. A finished hold spends the player's credits through
 * Buying. A coroutine then counts the displayed price down to what is still owed. When the price
 * reaches zero, the purchase effects and onPurchaseEvent fire. After that, a Toggle shop flips
 * between on and off with each hold, and a SeveralUses shop raises onActivateEvent with each hold.
 * A Once shop stops accepting interaction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class Shop : MonoBehaviour
{
    public enum ShopType { Once, Toggle, SeveralUses }
    public ShopType shopType;

    public int price = 10;
    public UnityEvent onPurchaseEvent;
    public UnityEvent onActivateEvent;
    public UnityEvent onShopOnEvent;
    public UnityEvent onShopOffEvent;

    public string purchaseTittle;
    public TextMeshProUGUI purchaseTittleText;
    public TextMeshProUGUI priceText;

    /// <summary>
    /// True while the player is holding; set by TryBuy and cleared when the hold completes or is
    /// released.
    /// </summary>
    public bool playerIsBuying;

    [Space]
    public float timeToBuy = 2;
    /// <summary>
    /// Hold time left; refilled to timeToBuy whenever a hold starts or completes.
    /// </summary>
    float currTimeToBuy;

    /// <summary>
    /// True from a completed paid hold until the price count finishes; TryBuy_Once won't start a
    /// new hold while it is set.
    /// </summary>
    public bool isBuying;
    /// <summary>
    /// Handle of the running price count, so UpdateText can stop it before starting another.
    /// </summary>
    Coroutine countingCoroutine;

    public GameObject boughtParticles;
    public ParticleSystem isBuyingParticles;
    public Animator instructionsAnim; 
    Interactable interactable;
    public ParticleSystem firefliesParticles;

    public AudioSource sfx_Alert;
    public AudioSource sfx_Charge;

    public Material[] buttonStateColor;
    public Renderer meshRenderer;
    /// <summary>
    /// Current Toggle state; starts off and flips on each completed free hold.
    /// </summary>
    bool shopOn;
    bool shopDiscovered;

    void Awake()
    {
        interactable = GetComponent<Interactable>();
    }

    void Start()
    {
        priceText.text = price.ToString();
        purchaseTittleText.text = purchaseTittle;
        UpdateUnlockEffects();
    }

    /// <summary>
    /// Also runs on each re-enable, so a shop already at price 0 shows its unlocked effects again.
    /// </summary>
    void OnEnable()
    {
        UpdateUnlockEffects();
    }

    void UpdateUnlockEffects()
    {
        if (price == 0)
        {
            UnlockEffects();
        }
    }

    /// <summary>
    /// Only SeveralUses changes the hint; the default and Toggle cases only keep the shared
    /// fireflies and animation.
    /// </summary>
    void UnlockEffects()
    {
        firefliesParticles.Play();
        instructionsAnim.SetBool("On", true);

        switch (shopType)
        {
            default:

                break;

            case ShopType.Toggle:

                break;

            case ShopType.SeveralUses:
                interactable.interactHint = "Travel [E]";
                break;
        }
    }

    void Update()
    {
        switch (shopType)
        {
            default:
                break;

            case ShopType.Once:
                Check_Once();
                break;

            case ShopType.Toggle:
                Check_Toggle();
                break;

            case ShopType.SeveralUses:
                Check_SeveralUses();
                break;
        }

        
    }

    /// <summary>
    /// No price check here, because a paid Once shop disables its Interactable in CountText. The
    /// crosshair fill is the share of hold time elapsed: with timeToBuy 2 and 1.5 s left, it is
    /// 0.25.
    /// </summary>
    void Check_Once()
    {
        if (playerIsBuying && !isBuying)
        {
            currTimeToBuy -= Time.deltaTime;
            CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
            CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            if (currTimeToBuy <= 0)
            {
                sfx_Charge.Stop();
                isBuying = true;
                playerIsBuying = false;
                currTimeToBuy = timeToBuy;
                InteractManager.instance.SetCrosshairFill(0);
                Buying();
                isBuyingParticles.Stop();
            }
            // Runs after a completed hold too, when currTimeToBuy has just been reset, so the fill
            // returns to 0.
            InteractManager.instance.SetCrosshairFill(1 - (currTimeToBuy / timeToBuy));
        }
    }

    void Check_Toggle()
    {
        // Once paid, the toggle hold drains twice as fast; timeToBuy 2 takes one second.
        if (price == 0)
        {
            if (playerIsBuying)
            {
                currTimeToBuy -= Time.deltaTime * 2;
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
                if (currTimeToBuy <= 0)
                {
                    sfx_Charge.Stop();
                    playerIsBuying = false;
                    currTimeToBuy = timeToBuy;
                    InteractManager.instance.SetCrosshairFill(0);
                    isBuyingParticles.Stop();

                    shopOn = !shopOn;
                    if (shopOn)
                    {
                        onShopOnEvent.Invoke();
                        SetShopStateMat(1);
                        AudioManager2.instance.PlaySound("ShopStateOn");
                    }
                    else
                    {
                        onShopOffEvent.Invoke();
                        SetShopStateMat(0);
                        AudioManager2.instance.PlaySound("ShopStateOff");
                    }
                }
                InteractManager.instance.SetCrosshairFill(1 - (currTimeToBuy / timeToBuy));
            }
        }
        else
        {
            if (playerIsBuying)
            {
                currTimeToBuy -= Time.deltaTime;
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
                if (currTimeToBuy <= 0)
                {
                    sfx_Charge.Stop();
                    isBuying = true;
                    playerIsBuying = false;
                    currTimeToBuy = timeToBuy;
                    InteractManager.instance.SetCrosshairFill(0);
                    Buying();
                    isBuyingParticles.Stop();
                }
                InteractManager.instance.SetCrosshairFill(1 - (currTimeToBuy / timeToBuy));
            }
        }
    }

    void Check_SeveralUses()
    {
        // Waits out a running price count before any new hold can progress.
        if (isBuying)
        {
            return;
        }

        if (price == 0)
        {
            // A paid SeveralUses shop activates with a double-speed hold and does not spend
            // credits again.
            if (playerIsBuying)
            {
                currTimeToBuy -= Time.deltaTime * 2;
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
                if (currTimeToBuy <= 0)
                {
                    sfx_Charge.Stop();
                    playerIsBuying = false;
                    currTimeToBuy = timeToBuy;
                    InteractManager.instance.SetCrosshairFill(0);
                    isBuyingParticles.Stop();

                    onActivateEvent.Invoke();
                    AudioManager2.instance.PlaySound("TravelToNewPath");
                    CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                    CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
                    CameraShake.instance.Add(0.3f, 0.3f, 1, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut75);
                    CameraShake.instance.Add(0.3f, 0.3f, 1, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut75);
                }
                InteractManager.instance.SetCrosshairFill(1 - (currTimeToBuy / timeToBuy));
            }
        }
        else
        {
            if (playerIsBuying)
            {
                currTimeToBuy -= Time.deltaTime;
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add(.05f, .1f, .1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
                if (currTimeToBuy <= 0)
                {
                    sfx_Charge.Stop();
                    isBuying = true;
                    playerIsBuying = false;
                    currTimeToBuy = timeToBuy;
                    InteractManager.instance.SetCrosshairFill(0);
                    Buying();
                    isBuyingParticles.Stop();
                }
                InteractManager.instance.SetCrosshairFill(1 - (currTimeToBuy / timeToBuy));
            }
        }
    }

    /// <summary>
    /// Requires at least one credit. If credits cover the price, the full price is taken and the
    /// display counts down to 0. Otherwise all credits go and the display counts to the remainder,
    /// e.g. price 100 with 30 credits leaves 70.
    /// </summary>
    void Buying()
    {
        if (PlayerGarden.instance.credits > 0)
        {
            if (PlayerGarden.instance.credits >= price)
            {
                PlayerGarden.instance.RemoveCredits(price);
                StartCoroutine(DelayBuy_Enough());
            }
            else
            {
                // Takes every credit held and counts the price down by them.
                int _amountOfcreditsToAdd = PlayerGarden.instance.credits;
                PlayerGarden.instance.RemoveCredits(_amountOfcreditsToAdd);
                StartCoroutine(DelayBuy_NotEnough(price - _amountOfcreditsToAdd));
            }
        }
        else
        {
            // Clearing isBuying lets the player start another hold right away.
            AudioManager2.instance.PlaySound("Cancel");
            isBuying = false;
        }
    }

    /// <summary>
    /// Starts the count after a one-second pause.
    /// </summary>
    IEnumerator DelayBuy_Enough()
    {
        yield return new WaitForSeconds(1);
        UpdateText(0);
        price -= price;
    }

    IEnumerator DelayBuy_NotEnough(int _price)
    {
        yield return new WaitForSeconds(1);
        UpdateText(_price);
    }

    /// <summary>
    /// The first call marks the merchant as found and records it in the game stats once per shop
    /// instance.
    /// </summary>
    public void TryBuy(bool _state)
    {
        if (!shopDiscovered)
        {
            shopDiscovered = true;
            GameStats.instance.AddStats((int)GameStats.gameStats.MerchantsFound, 1);
        }
        switch (shopType)
        {
            default:
                break;

            case ShopType.Once:
                TryBuy_Once(_state);
                break;

            case ShopType.Toggle:
                TryBuy_Toggle(_state);
                break;

            case ShopType.SeveralUses:
                TryBuy_SeveralUses(_state);
                break;
        }
    }

    /// <summary>
    /// A true state starts a hold only when no purchase is counting. A false state always cancels
    /// the hold and clears the crosshair fill.
    /// </summary>
    void TryBuy_Once(bool _state)
    {
        // While the price is still counting, a new hold can't start.
        if (_state && !isBuying)
        {
            playerIsBuying = true;
            currTimeToBuy = timeToBuy;
            sfx_Charge.Play();
            isBuyingParticles.Play();
        }
        else if (!_state)
        {
            playerIsBuying = false;
            sfx_Charge.Stop();
            isBuyingParticles.Stop();
            InteractManager.instance.SetCrosshairFill(0);
        }
    }

    void TryBuy_Toggle(bool _state)
    {
        // Holding starts and stops the same way for every shop type.
        TryBuy_Once(_state);
    }

    void TryBuy_SeveralUses(bool _state)
    {
        TryBuy_Once(_state);
    }

    /// <summary>
    /// Stops any count already running, so only one coroutine updates price at a time.
    /// </summary>
    void UpdateText(int _newValue)
    {
        if (countingCoroutine != null)
        {
            StopCoroutine(countingCoroutine);
        }
        countingCoroutine = StartCoroutine(CountText(_newValue));
    }

    /// <summary>
    /// Counts price toward newValue in steps of one 22.5th of the gap, rounded away from zero, with
    /// one step every 1/30 s. From 100 down to 70 the step is -2, giving 15 steps; from 100 to 0 it
    /// is -5, giving 20 steps. Each step writes price, so the field ends at newValue.
    /// </summary>
    IEnumerator CountText(int newValue)
    {
        WaitForSeconds wait = new WaitForSeconds(0.033333335f);
        int previousValue = price;
        int stepAmount;

        if (newValue - previousValue < 0)
        {
            stepAmount = Mathf.FloorToInt(((newValue - previousValue) / 22.5f));
        }
        else
        {
            stepAmount = Mathf.CeilToInt((newValue - previousValue) / 22.5f);
        }

        if (previousValue < newValue)
        {
            while (previousValue < newValue)
            {
                previousValue += stepAmount;
                // Clamps so the last step lands exactly on newValue.
                if (previousValue > newValue)
                {
                    previousValue = newValue;
                }
                price = previousValue;
                priceText.text = price.ToString();
                AudioManager2.instance.PlaySound_Pitch("PlaceCellToShop", 0.05f);
                yield return wait;
            }
        }
        else
        {
            while (previousValue > newValue)
            {
                previousValue += stepAmount;
                if (previousValue < newValue)
                {
                    previousValue = newValue;
                }
                price = previousValue;
                priceText.text = price.ToString();
                AudioManager2.instance.PlaySound_Pitch("PlaceCellToShop", 0.05f);
                yield return wait;
            }
        }

        AudioManager2.instance.ResetSound_Pitch("PlaceCellToShop");
        // The count is done, so new holds may start.
        isBuying = false;

        // A zero price means the purchase is complete, so the interaction is switched to its paid
        // behaviour for the shop type.
        if (price <= 0)
        {
            switch (shopType)
            {
                case ShopType.Once:
                    // A paid Once shop stops accepting interaction entirely.
                    interactable.canInteract = false;
                    interactable.canClickInteract = false;
                    interactable.ResetCrosshairHint();
                    break;

                case ShopType.Toggle:
                    if (shopOn)
                    {
                        interactable.interactHint = "Disable [E]";
                        InteractManager.instance.ToggleCrosshairMark(true, interactable.interactHint);
                    }
                    else
                    {
                        interactable.interactHint = "Enable [E]";
                        InteractManager.instance.ToggleCrosshairMark(true, interactable.interactHint);
                    }
                    break;

                case ShopType.SeveralUses:
                    interactable.interactHint = "Travel [E]";
                    InteractManager.instance.ToggleCrosshairMark(true, interactable.interactHint);
                    break;
            }

            Instantiate(boughtParticles, transform.position, Quaternion.identity);
            AudioManager2.instance.PlaySound("BoughtUpgrade");
            CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
            CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            CameraShake.instance.Add(0.3f, 0.3f, 1, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut75);
            CameraShake.instance.Add(0.3f, 0.3f, 1, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut75);
            sfx_Alert.Stop();
            // Invoked by name 0.5 s later; renaming DoUnlockAnim would silently skip it.
            Invoke("DoUnlockAnim", 0.5f);
        }
        else
        {
            CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
            AudioManager2.instance.PlaySound("EnterCellsToShop");
        }
    }

    void DoUnlockAnim()
    {
        firefliesParticles.Play();
        onPurchaseEvent.Invoke();
        instructionsAnim.SetBool("On", true);
    }

    public void SetShopStateMat(int _colorIndex)
    {
        // Renderer.materials returns an array that has to be assigned back for the change to
        // apply. Callers pass 1 for on and 0 for off.
        Material[] mats = meshRenderer.materials;
        mats[0] = buttonStateColor[_colorIndex];
        meshRenderer.materials = mats;
    }

    /// <summary>
    /// Parameterless public forwarders like this are the form a UnityEvent can call from the
    /// inspector.
    /// </summary>
    public void Purchase_CheckpointOrb()
    {
        PlayerCustomization.instance.Purchase_CheckpointOrb();
    }

    public void Purchase_WallSlide()
    {
        PlayerCustomization.instance.Purchase_WallSlide();
    }

    public void Purchase_WallRun()
    {
        PlayerCustomization.instance.Purchase_WallRun();
    }

    public void Purchase_Zone_1()
    {
        PlayerCustomization.instance.Purchase_Zone_1();
    }

    public void Purchase_Zone_2()
    {
        PlayerCustomization.instance.Purchase_Zone_2();
    }
}
