/*
 * ScriptableObject asset that describes how a mine room is filled: min–max counts with weighted
 * prop lists for objects, ground decoration and wall decoration, plus creatures, fishing info and
 * fog colour and density.
 */
using Pathfinding;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "New MineRoom Info", menuName = "MineRoom Info")]
public class MineRoomInfo : ScriptableObject
{
    #region VARIABLES   
    [Header("PROPERTIES")]
    [MinMaxSlider(0, 50)] public Vector2 minMaxObjects;
    public Prop[] propToSpawn;

    [MinMaxSlider(0, 50)] public Vector2 minMaxDecoration;
    public Prop[] decorationToSpawn;

    [MinMaxSlider(0, 100)] public Vector2 minMaxWallsDecoration;
    public Prop[] wallsDecorationToSpawn;

    public CreatureToSpawn[] creaturesToSpawn;

    [Header("Fishing")]
    public BiomeFishingInfo biomeFishingInfo;


    [Header("FOG")]
    public Color fogColor = Color.black;
    public float fogDensity = 0.05f;
    #endregion

    #region CLASSES
    [Serializable]
    public class Prop
    {
        public GameObject itemPrefab;
        /// <summary>
        /// Recomputed from score across the list before every pick, so any value set by hand is
        /// overwritten.
        /// </summary>
        [HideInInspector] public float prob;
        public float score = 1f;
        /// <summary>
        /// Chance, checked after a spot is found, that the picked prop actually spawns.
        /// </summary>
        [Range(0f, 1f)] public float probToSpawn = 1f;
    }

    [Serializable]
    public class CreatureToSpawn
    {
        public GameObject enemyPrefab;
        [HideInInspector] public float prob;
        public float score = 1f;
    }
    #endregion
}
