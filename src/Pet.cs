/*
 * Keeps a pet's name label and its stay or follow state, firing onStayEvent or onFollowEvent
 * whenever that state is set. A hunger value grows by elapsed seconds each frame. OpenMenu plays a
 * sound and hands this pet to UI_PetManager.
 */
using UnityEngine;

public class Pet : MonoBehaviour
{
    public string petName;
    public TMPro.TextMeshProUGUI petNameText;
    public GameObject petNameGO;

    public bool stay;
    public UnityEngine.Events.UnityEvent onStayEvent;
    public UnityEngine.Events.UnityEvent onFollowEvent;

    public GameObject particlesHearts;

    [Space]
    public ItemInfo[] compatibleFoods;
    public int timeToGetHungry = 3;
    /// <summary>
    /// Rises by one per second in Update with no upper limit here.
    /// </summary>
    public float currHunger;

    private void Update()
    {
        currHunger += Time.deltaTime;
    }

    public void OpenMenu()
    {
        AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
        UI_PetManager.instance.ToggleMenu(true, this);
    }

    /// <summary>
    /// Sets an explicit state, while ToggleStay flips it; both fire the event that matches the new
    /// state.
    /// </summary>
    public void SetStay(bool _state)
    {
        stay = _state;
        if (stay)
            onStayEvent.Invoke();
        else
            onFollowEvent.Invoke();
    }

    public void ToggleStay()
    {
        stay = !stay;
        if (stay)
            onStayEvent.Invoke();
        else
            onFollowEvent.Invoke();
    }

    public void SetName(string _name)
    {
        petName = _name;
        petNameText.text = petName;
        petNameGO.SetActive(true);
    }
}
