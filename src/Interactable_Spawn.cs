/*
 * Sets up a typing challenge that can end with another object spawned in this one's place. TryOpen
 * hands the events and word bank to the shared Typer, unless TurnOff has already run. TurnOff
 * calls FinishWordTyping, hides the hearts and turnOffGroup, and blocks retries. SpawnPrefab
 * instantiates objectToSpawn here and destroys this object.
 */
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Interactable_Spawn : MonoBehaviour
{
    public UnityEvent onCompleteEvent, onCompleteWordEvent, onFailLetterEvent, onTimerUpEvent;

    public Interactable interactable;
    public WordBank wordBank;
    public Transform lookToTransform;
    public TextMeshProUGUI interactText, totalWordsText;
    public GameObject heartsGO;
    
    [Space]
    public GameObject objectToSpawn;    
    public GameObject turnOffGroup;

    
    
    private bool wordsFailed;

    private void Start()
    {
        totalWordsText.text = wordBank.originalWords.Count.ToString();
    }

    public void TryOpen()
    {
        if (wordsFailed) return;

        // Typer is shared, so its callbacks are replaced on every attempt before SetWordBank is
        // called.
        Typer.instance.onCompleteEvent = onCompleteEvent;
        Typer.instance.onCompleteWordEvent = onCompleteWordEvent;
        Typer.instance.onFailLetterEvent = onFailLetterEvent;
        Typer.instance.onTimerUpEvent = onTimerUpEvent;

        Typer.instance.SetWordBank(lookToTransform, wordBank);
        interactable.ToggleOutline(false);
        

    }
    public void SpawnPrefab()
    {
        Instantiate(objectToSpawn, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    public void TurnOff() //called after words are finished
    {                
        wordsFailed = true;
        heartsGO.SetActive(false);
        turnOffGroup.SetActive(false);
        interactable.ToggleOutline(false);
        Typer.instance.FinishWordTyping();
    }








}
