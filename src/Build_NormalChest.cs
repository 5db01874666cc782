/*
 * Only holds a reference to a Build_Chest and adds no behaviour.
 */
using UnityEngine;

public class Build_NormalChest : MonoBehaviour
{
    public Build_Chest build_Chest;
}
