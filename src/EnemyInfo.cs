/*
 * Empty ScriptableObject asset type that can be created from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Enemy Info", menuName = "Enemy Info")]

public class EnemyInfo : ScriptableObject
{

}
