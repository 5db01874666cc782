/*
 * On start, gives the SpriteRenderer a random sprite and a random sorting order. SetRandomSprite
 * relies on Start having cached the renderer.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    public bool randomSortingLayer;

    public int minSortingLayer;
    public int maxSortingLayer;

    [Header("References")]
    public Sprite[] randomSprites;

    SpriteRenderer sp;

    // Start is called before the first frame update
    void Start()
    {
        sp = GetComponent<SpriteRenderer>();
        sp.sprite = randomSprites[Random.Range(0, randomSprites.Length)];
        // Integer Random.Range excludes its maximum, hence the +1: limits 0 and 2 give 0, 1 or 2.
        sp.sortingOrder = Random.Range(minSortingLayer, maxSortingLayer + 1);
    }

    public void SetRandomSprite()
    {
        sp.sprite = randomSprites[Random.Range(0, randomSprites.Length)];
    }
}
