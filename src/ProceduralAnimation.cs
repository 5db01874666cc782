/*
 * Cycles a SpriteRenderer through a list of sprites at a fixed interval, either looping or
 * destroying the object after the last frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ProceduralAnimation : MonoBehaviour
{
	[Tooltip("Sprite List")]
    public List<Sprite> sprites;
    [Tooltip("Time between changes to the animation")]
    public float interval;
    [Tooltip("If true, the object will be destroyed after one animation")]
    public bool destroyAfter;

    int index;
    float nextTimeChange;
    float timer = 0;
      
    public void Awake()
    {
        // nextTimeChange is a deadline on the running timer, and adding interval to it keeps the
        // pace steady; a long frame still advances only one sprite.
        nextTimeChange = interval;
        transform.GetComponent<SpriteRenderer>().sprite = sprites[index];
    }

    public void Update()
    {
        timer += Time.deltaTime;
        if (timer >= nextTimeChange)
        {
            index++;

            // With three sprites, index reaches 3 after the last one; the object is destroyed or
            // index wraps to 0.
            if(sprites.Count == index)
            {
                if (destroyAfter)
                    Destroy(gameObject);
                else
                    index = 0;
            }

            nextTimeChange += interval;

            // Skips the assignment when the object is being destroyed, since index is then past
            // the end.
            if (sprites.Count != index)
                transform.GetComponent<SpriteRenderer>().sprite = sprites[index];
        }
    }
}
