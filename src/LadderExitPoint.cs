using UnityEngine;

// Marks a spot in a mine room where the exit ladder can be placed.
public class LadderExitPoint : MonoBehaviour
{
}
