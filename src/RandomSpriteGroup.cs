using UnityEngine;

public class RandomSpriteGroup : MonoBehaviour
{
    [Header("References")]
    public Sprite[] randomSprites;
    public SpriteRenderer[] sp;

    // Start is called before the first frame update
    void Start()
    {
        // One pick is shared by every renderer in the group so they match.
        Sprite _sprite = randomSprites[Random.Range(0, randomSprites.Length)];

        for(int i = 0; i < sp.Length; i++)
        {
            sp[i].sprite = _sprite;
        }
    }
}
