/*
 * Holds a static instance whose State drives the animator's BeBlack flag to cover or uncover the
 * screen. Start clears the flag.
 */
using UnityEngine;

public class LoadingScreenBG : MonoBehaviour
{
    public static LoadingScreenBG instance;
    public GameObject mainMenuLoadingBG;
    public Animator anim;
    void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        State(false);
    }
    public void State(bool _state)
    {
        anim.SetBool("BeBlack", _state);
    }
}
