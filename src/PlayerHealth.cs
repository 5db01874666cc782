/*
 * Singleton that holds the player's health and money. Health is shown as hearts worth 4 points
 * each and as a red screen tint that deepens as health drops. Healing and damage clamp the value,
 * play feedback, then redraw both displays through UpdateHealthEffects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerHealth : MonoBehaviour
{
    public static PlayerHealth instance;

    public float currHealth = 0;
    public float maxHealth = 12;

    public float money = 0;

    public TextMeshProUGUI moneyText;

    public Transform heartsHolder;
    public UI_Heart heartPrefab;

    public List<UI_Heart> hearts = new List<UI_Heart>();

    public Image healthImage;

    public GameObject bloodPrefab;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        currHealth = maxHealth;

        SetHearts();
    }

    private void SetHearts()
    {
        // Creates one heart per 4 points of max health, so 12 gives 3 hearts, each created full.
        int numberOfHearts = Mathf.RoundToInt(maxHealth / 4);
        for (int i = 0; i < numberOfHearts; i++)
        {
            UI_Heart uI_Heart = Instantiate(heartPrefab, heartsHolder);
            uI_Heart.SetHeartFillAmount(1f);
            hearts.Add(uI_Heart);
        }
    }

    public void HealPlayer(int _heal)
    {
        currHealth += _heal;
        if (currHealth > maxHealth)
        {
            currHealth = maxHealth;
        }
        
        AudioManager2.instance.PlaySound("Player_TakeHeal");
        FlashScreen.instance.HealthBonus();

        UpdateHealthEffects();
    }

    public void DamagePlayer(int _damage)
    {
        currHealth -= _damage;
        // Damage never takes health below 1, so this method cannot kill the player.
        if (currHealth < 1)
        {
            currHealth = 1;
        }

        CameraShake.instance.Add(0.5f, 0.3f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        CameraShake.instance.Add(0.5f, 0.3f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);

        FlashScreen.instance.TookDamage();
        AudioManager2.instance.PlaySound("Player_TakeDamage");

        PlayerMental.instance.CantCloseEyes_Force(5f);

        UpdateHealthEffects();

        // Places the blood decal just above the floor and lays it flat with a random spin. It is
        // parented under the dungeon group, and its world position is set again after parenting.
        Vector3 _pos = new Vector3(this.transform.position.x, 0.02f, this.transform.position.z);
        GameObject _blood = Instantiate(bloodPrefab, _pos, Quaternion.identity);
        _blood.transform.Rotate(new Vector3(90f, 0, UnityEngine.Random.Range(0, 360)));
        _blood.transform.SetParent(DungeonGenerator.instance.dungeonGroup.transform);

        _blood.transform.position = _pos;
    }

    private void UpdateHealthEffects()
    {
        // Tint alpha is 0.33 × (1 − curr/max): 0 at full health and about 0.25 at 3 of 12.
        healthImage.color = new Color(1, 0, 0, 0.33f - 0.33f * (this.currHealth / this.maxHealth));
        UpdateHearts();
    }

    private void UpdateHearts()
    {
        for (int i = 0; i < hearts.Count; i++)
        {
            hearts[i].SetHeartFillAmount(0);
        }

        for (int j = 0; j < hearts.Count; j++)
        {
            int nextHeart = j + 1;
            // Heart j fills from the health between 4j and 4(j+1): with 6 health, heart 0 is full
            // and heart 1 gets (4 − 2) / 4 = 0.5.
            if (currHealth >= nextHeart * 4)
            {
                hearts[j].SetHeartFillAmount(1);
            }
            else
            {
                float amountUpToHeart = (nextHeart * 4) - currHealth;
                hearts[j].SetHeartFillAmount((4 - amountUpToHeart) / 4);
            }
        }
    }

    public void AddMoney(int _money)
    {
        // Only gains flash the screen; the sound plays for any amount.
        if (_money > 0)
        {
            FlashScreen.instance.MoneyBonus();
        }

        money += _money;

        AudioManager2.instance.PlaySound("UI_Money_Add");
    }
}
