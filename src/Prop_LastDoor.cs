using UnityEngine;

/// <summary>
/// Door at the end of the level; its crossing and action hooks currently do nothing.
/// </summary>
public class Prop_LastDoor : MonoBehaviour
{
    public bool doorIsOpen;
    public GameObject doorOpenGO;

    public Interactable interactable;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CrossedDoor()
    {
    }

    public void TryDoAction()
    {
    }
}
