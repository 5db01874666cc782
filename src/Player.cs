/*
 * Empty MonoBehaviour with no fields or methods, so it does nothing.
 */
using UnityEngine;
using TelviVel.FirstPersonController;
using TMPro;

public class Player : MonoBehaviour
{
}
