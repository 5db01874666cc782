/*
 * Controls a ladder leading down a mine floor. Using it plays the descend sound and asks
 * MineManager for the next floor, and ToggleOutline switches the outline on every listed mesh.
 */
using UnityEngine;

public class MineLadder : MonoBehaviour
{
    public GameObject[] modelMeshesFinal;

    public void GoToNextFloor()
    {
        print("we go to next floor");
        AudioManager2.instance.PlaySound("Mine_DescendLadder");
        MineManager.instance.GoToNextFloor();
    }

    /// <summary>
    /// Sets _OutlineScale to 1.05 to show the outline and to 0 to hide it. Renderer.material gives
    /// each mesh its own material instance, so objects sharing the original material are not
    /// changed.
    /// </summary>
    public void ToggleOutline(bool _state)
    {
        if (_state)
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 1.05f);
            }
        }
        else
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0f);
            }
        }
    }
}
