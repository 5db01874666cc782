/*
 * Runs chance-based star spawns for one island's biome, using coroutines started by string name so
 * that StopTrySomeStars can cancel them by the same names. TrySpawnAStar makes one delayed roll.
 * TryRainOfStars starts a loop that rolls, waits a few minutes and restarts itself. The rain
 * chance is kept in probOfRainStars, which falls sharply after a hit and creeps back up every
 * round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IPG_Events : MonoBehaviour
{
    public IsleParentGenerator ipg;

    [Header("EVENT - RAIN STARS")]
    public float probOfRainStars;
    public StarFromTheSky starFromTheSky;

    public bool isStar;
    public bool isRainStar;

    private void Start()
    {
        // Starting rain chance per roll, between 0.25 and 0.35.
        probOfRainStars = UnityEngine.Random.Range(.25f, .35f);
    }

    public void TrySpawnAStar()
    {
        if (IslandsManager.instance.maxBiomeIndex == 0)
            return;

        StartCoroutine("_TrySpawnAStar");
    }

    private IEnumerator _TrySpawnAStar()
    {
        isStar = true;

        // With int arguments Random.Range returns an int and excludes the maximum, so the wait is
        // a whole number of seconds from 60 to 179.
        float timeToSpawn = UnityEngine.Random.Range(1 * 60, 3 * 60);
        yield return new WaitForSeconds(timeToSpawn);

        // The chance is 0.1% to 1%, plus 5% per unit of upgrade 47. With the upgrade at 2 it is
        // about 10.1% to 11%.
        if (UnityEngine.Random.value < UnityEngine.Random.Range(0.001f, 0.01f) + 0.05f * UpgradesData.instance.GetUpgrade_Float(47))
        {
            AmbienceEventsManager.instance.DoSpawnStar(ipg.biomeIndex);
        }
    }

    public void TryRainOfStars()
    {
        StartCoroutine("_TrySomeStars");
    }

    private IEnumerator _TrySomeStars()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(15, 1 * 60));
        isRainStar = true;

        // Upgrade 47 raises the chance by 10% per unit, so 0.3 with the upgrade at 1 becomes 0.33.
        if (UnityEngine.Random.value < probOfRainStars * (1 + 0.1f * UpgradesData.instance.GetUpgrade_Float(47)))
        {
            // One hit in ten becomes a shower of two stars, and one shower in ten gets a third
            // star.
            if (UnityEngine.Random.value < 0.1f)
            {
                int quantityStars = 2;

                if (UnityEngine.Random.value < 0.1f)
                {
                    quantityStars++;
                }

                for (int i = 0; i < quantityStars; i++)
                {
                    AmbienceEventsManager.instance.DoSpawnStar(ipg.biomeIndex);
                    yield return new WaitForSeconds(UnityEngine.Random.Range(5, 15));
                }
            }
            else
            {
                AmbienceEventsManager.instance.DoSpawnStar(ipg.biomeIndex);
            }

            // A hit cuts the chance by 0.5 and clamps it at zero, so 0.3 drops to 0.
            probOfRainStars -= .5f;
            if (probOfRainStars < 0)
                probOfRainStars = 0;
        }
        // This runs after hits and misses alike, so a chance of 0 is back near 0.25 after three to
        // five rounds.
        probOfRainStars += UnityEngine.Random.Range(0.05f, 0.1f);

        float timeToRepeat = UnityEngine.Random.Range(2 * 60, 3 * 60 + 30);
        yield return new WaitForSeconds(timeToRepeat);

        // Restarting by name keeps the loop stoppable by StopCoroutine("_TrySomeStars").
        StartCoroutine("_TrySomeStars");
    }

    public void StopTrySomeStars()
    {
        isStar = false;
        isRainStar = false;
        StopCoroutine("_TrySomeStars");
        StopCoroutine("_TrySpawnAStar");
    }
}
