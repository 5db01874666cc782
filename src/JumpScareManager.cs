/*
 * Plays a timed jump scare. The sound and the red monster text start together, and after a delay
 * the animator jumps to a named state. A static instance set in Awake lets other scripts start it.
 * SetMainMenu hands control to the game manager to finish the work day.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpScareManager : MonoBehaviour
{
    public static JumpScareManager instance;
    public Animator anim;
    void Awake()
    {
        instance = this;
    }

    public void PlayJumpScare(string _animName, string _SFX, string _monsterText, float _textDuration = 1.5f, float _delayToJumpScare = 0.5f)
    {
        StartCoroutine(DoJumpScare(_animName, _SFX, _monsterText, _textDuration, _delayToJumpScare));
    }
    IEnumerator DoJumpScare(string _animName, string _SFX, string _monsterText, float _textDuration = 1.5f, float _delayToJumpScare = 0.5f)
    {
        AudioManager2.instance.PlaySound(_SFX);
        ShowMonsterDialogue.instance.ShowMonsterText(_monsterText, Color.red, _textDuration, 1.5f);
        // The delay separates sound and text from the animation. PlayJumpScare always passes all
        // five arguments, so the defaults here are never used.
        yield return new WaitForSeconds(_delayToJumpScare);
        anim.Play(_animName);
    }
    public void SetMainMenu()
    {
        GameManager.instance.FinishWorkDay();
    }
}
