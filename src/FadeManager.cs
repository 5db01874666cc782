using UnityEngine;

public class FadeManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last FadeManager to wake is the one used.
    /// </summary>
    public static FadeManager instance;
    public Animator anim;

    private void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Only sets the animator's State parameter; the controller decides what each value shows.
    /// </summary>
    public void ToggleState(bool _state)
    {
        anim.SetBool("State", _state);
    }
}
