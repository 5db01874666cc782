/*
 * Pressing Y activates the listed garden items one by one, waiting timeBetween seconds after each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailerAppearThings : MonoBehaviour
{
    public GardenItem[] buildsToAppearList;
    public float timeBetween = 0.5f;

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Y))
        {
            // Each press starts another coroutine alongside any already running.
            StartCoroutine("DelayToAppear");
        }
    }

    IEnumerator DelayToAppear()
    {
        for (int i = 0; i < buildsToAppearList.Length; i++)
        {
            buildsToAppearList[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(timeBetween);
        }
    }
}
