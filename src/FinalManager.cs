/*
 * Plays the ending as one timed coroutine: it shows the final background, types three lines into
 * one label with a talk sound per letter, and fades a black screen in and out. It then enables the
 * credits animation, mutes the final song, saves that the ending was reached and loads the main
 * menu. Other code starts it through the static instance set in Awake. The coroutine keeps all the
 * timing itself and shares state only through the singletons it calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FinalManager : MonoBehaviour
{
    public static FinalManager instance;

    public FinalAnimationBG finalAnimationBG;

    public TextMeshProUGUI dialogueText;

    public AudioSource sfx_Final_SomeoneTalk;

    public AudioSource sfx_Final_Sound1;

    public Animator bgBlackAnim;
    public Animator creditsAnim;

    private void Awake() {
        instance = this;
    }

    public void StartFinalAnimation()
    {
        // Started by name, so StopCoroutine with the same string can halt it; calling this twice
        // runs two overlapping sequences on the same label.
        StartCoroutine("_StartFinalAnimation");
    }

    private IEnumerator _StartFinalAnimation()
    {
        dialogueText.text = "";

        yield return new WaitForSeconds(0.8f);

        yield return new WaitForSeconds(0.2f);

        finalAnimationBG.State(true);

        yield return new WaitForSeconds(7f);

        string choice = "";

        choice = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/That's it", "That's it");

        dialogueText.text = string.Empty;

        for (int i = 0; i < choice.Length; i++)
        {
            dialogueText.text += choice[i].ToString();
            sfx_Final_SomeoneTalk.Play();
            // Each letter waits 1/length seconds, so any line types out in about one second:
            // "That's it" waits 1/9 s per letter.
            yield return new WaitForSeconds(1f / choice.Length);
        }

        yield return new WaitForSeconds(5f);

        dialogueText.text = "";

        yield return new WaitForSeconds(2f);

        string text1 = "...";

        dialogueText.text = string.Empty;

        for (int i = 0; i < text1.Length; i++)
        {
            dialogueText.text += text1[i].ToString();
            sfx_Final_SomeoneTalk.Play();
            yield return new WaitForSeconds(1f / text1.Length);
        }

        yield return new WaitForSeconds(3f);

        dialogueText.text = "";

        yield return new WaitForSeconds(2f);

        string text2 = "";

        text2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/It was time to wake up", "It was time to wake up");

        dialogueText.text = string.Empty;

        for (int i = 0; i < text2.Length; i++)
        {
            dialogueText.text += text2[i].ToString();
            sfx_Final_SomeoneTalk.Play();
            yield return new WaitForSeconds(1f / text2.Length);
        }

        yield return new WaitForSeconds(5f);

        bgBlackAnim.SetBool("On", true);

        yield return new WaitForSeconds(5f);

        dialogueText.text = "";

        bgBlackAnim.SetBool("On", false);

        yield return new WaitForSeconds(1f);

        creditsAnim.enabled = true;

        yield return new WaitForSeconds(28f);


        MusicManager.instance.finalSongVol = 0f;
        MusicManager.instance.finalSongSpeed = 1f;

        yield return new WaitForSeconds(2f);

        bgBlackAnim.SetBool("On", true);

        yield return new WaitForSeconds(1f);

        InventoryManager.instance.RemoveItemFromInv(ItemList.instance.itemList[299], 1, true);

        SaveDataGarden.instance.weReachedTheFinal = true;
        // A frame passes between raising the flag and saving, and another between saving and
        // loading the menu.
        yield return null;
        SaveDataGarden.instance.SaveData(false, false);
        yield return null;

        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_MainMenu");

        // LoadScene finishes on a later frame, so this line still runs and restores the SFX mixer
        // volume from sfxVolSave.
        MusicManager.instance.audioMixer.audioMixer.SetFloat("Volume_SFX", MusicManager.instance.sfxVolSave);
    }
}
