/*
 * Turns a light object on or off and swaps the sprite's look: unlit material and white when on,
 * lit material and grey when off.
 */
using UnityEngine;

public class GeneratorLight : MonoBehaviour
{
    public GameObject lightGO;

    public SpriteRenderer sp;

    public Material mat_lit;
    public Material mat_unlit;

    public void ToggleState(bool _state)
    {
        lightGO.SetActive(_state);

        if (_state) {
            sp.material = mat_unlit;
            sp.color = Color.white;
        } else
        {
            sp.material = mat_lit;
            sp.color = Color.grey;
        }
    }
}
