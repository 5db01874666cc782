/*
 * Builds and settles the nightly budget screen. SetupPanel rebuilds five price panels under
 * pricePanelTrans: savings, wage and rent always count, and food and pills count only when
 * selected. CalculateTotalPrice sums them into totalToPay. GoToSleep turns that total into the
 * next savings, applies hunger and mental changes from the selectable panels and starts a new
 * night. The wage builds up through AddWageMoney between nights.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HouseManager : MonoBehaviour
{
    public static HouseManager instance;

    public int stat_currentDay;
    public int stat_savings = 30;
    public int stat_wage;
    public int stat_Hunger = 100;
    public int stat_Mental = 100;

    public Image hungerBar;
    public Image mentalBar;

    public TextMeshProUGUI dayText;
    public TextMeshProUGUI totalMoneyText;

    public TextMeshProUGUI comment1Text;
    public TextMeshProUGUI comment2Text;
    public TextMeshProUGUI comment3Text;

    public PricePanelInfo[] basicPricePanels;

    public PricePanel pricePanelPrefab;
    public Transform pricePanelTrans;

    /// <summary>
    /// Holds the last sum from CalculateTotalPrice; GoToSleep uses it as is, so it must be
    /// recomputed after any selection change.
    /// </summary>
    private int totalToPay;

    private void Awake() {
        instance = this;
    }

    void Start()
    {
        
    }

    public void SetupPanel()
    {
        // Destroy takes effect at frame end, so the old panels are detached from
        // pricePanelTrans first.
        for (int i = pricePanelTrans.childCount - 1; i >= 0; i--)
        {
            Transform oldPanel = pricePanelTrans.GetChild(i);
            oldPanel.SetParent(null);
            Destroy(oldPanel.gameObject);
        }

        // The mental stat starts from the player's current maxMental, rounded.
        stat_Mental = Mathf.RoundToInt(PlayerMental.instance.maxMental);

        dayText.text = "-= NIGHT " + stat_currentDay.ToString() + " =-";

        PricePanel panel_0 = Instantiate(pricePanelPrefab, pricePanelTrans);

        PricePanelInfo tutu_0 = new PricePanelInfo();
        tutu_0.tittle = "Savings";
        tutu_0.money = stat_savings;
        tutu_0.canBeSelected = false;
        panel_0.SetupPanel(tutu_0);

        PricePanel panel_1 = Instantiate(pricePanelPrefab, pricePanelTrans);

        PricePanelInfo tutu_1 = new PricePanelInfo();
        tutu_1.tittle = "Wage";
        tutu_1.money = stat_wage;
        tutu_1.canBeSelected = false;
        panel_1.SetupPanel(tutu_1);

        PricePanel panel_2 = Instantiate(pricePanelPrefab, pricePanelTrans);

        PricePanelInfo tutu_2 = new PricePanelInfo();
        tutu_2.tittle = "Rent";
        tutu_2.money = -20;
        tutu_2.canBeSelected = false;
        panel_2.SetupPanel(tutu_2);

        PricePanel panel_3 = Instantiate(pricePanelPrefab, pricePanelTrans);

        PricePanelInfo tutu_3 = new PricePanelInfo();
        tutu_3.tittle = "Food";
        tutu_3.money = -20;
        tutu_3.canBeSelected = true;
        panel_3.SetupPanel(tutu_3);
        // effect is set after SetupPanel, and it is the value GoToSleep matches on to apply food
        // and pills.
        panel_3.effect = "Food";

        PricePanel panel_4 = Instantiate(pricePanelPrefab, pricePanelTrans);

        PricePanelInfo tutu_4 = new PricePanelInfo();
        tutu_4.tittle = "Therapy Pills";
        tutu_4.money = -10;
        tutu_4.canBeSelected = true;
        panel_4.SetupPanel(tutu_4);
        panel_4.effect = "Pills";

        CalculateTotalPrice();

        UpdateBars();
    }

    public void AddWageMoney(int _money)
    {
        stat_wage += _money;

        AudioManager2.instance.PlaySound("Player_TaskDone");
    }

    public void CalculateTotalPrice()
    {
        int money = 0;

        for (int i = 0; i < pricePanelTrans.childCount; i++)
        {
            PricePanel panel = pricePanelTrans.GetChild(i).GetComponent<PricePanel>();

            // Fixed panels always count and selectable ones count only when selected: savings 30,
            // wage 15, rent -20, food -20 selected and pills -10 unselected sum to 5.
            if (panel.selected || panel.canBeSelected == false)
            {
                money += panel.money;
            }
        }

        totalToPay = money;

        totalMoneyText.text = "$" + totalToPay.ToString();

        if (totalToPay < 0)
        {
            // A negative total shows in red and becomes negative savings when the player sleeps.
            totalMoneyText.color = Color.red;
        } else
        {
            totalMoneyText.color = Color.white;
        }
    }

    public void UpdateBars()
    {
        // Stats are on a 0–100 scale and are not clamped here; fillAmount itself stays within 0–1.
        hungerBar.fillAmount = stat_Hunger / 100f;
        mentalBar.fillAmount = stat_Mental / 100f;
    }

    public void GoToSleep()
    {
        AudioManager2.instance.PlaySound("UI_PressButton");

        // The signed total becomes the new savings and the wage starts again from zero.
        stat_savings = totalToPay;
        stat_wage = 0;

        for (int i = 0;i < pricePanelTrans.childCount;i++)
        {
            PricePanel panel = pricePanelTrans.GetChild(i).GetComponent<PricePanel>();

            if (panel.effect == "Food")
            {
                if (panel.selected)
                {
                    // Integer ranges exclude the top value: eating adds 30–49 hunger and skipping
                    // food removes 40–59; neither result is clamped.
                    stat_Hunger += Random.Range(30, 50);
                } else
                {
                    stat_Hunger -= Random.Range(40, 60);
                }
            }

            if (panel.effect == "Pills")
            {
                if (panel.selected)
                {
                    // Pills add 10–14 and skipping them removes 10–19.
                    stat_Mental += Random.Range(10, 15);
                } else
                {
                    stat_Mental -= Random.Range(10, 20);
                }

                // The new mental value becomes the player's maximum for the next night, and
                // SetupPanel reads it back from there.
                PlayerMental.instance.maxMental = stat_Mental;
            }
        }

        UI_GameState.instance.StartNewNight();
    }
}
