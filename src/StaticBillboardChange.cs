using UnityEngine;

public class StaticBillboardChange : MonoBehaviour
{
    [Tooltip("Sprite List\n[Forward, Backward, Right, Left]")]
    [SerializeField]private Sprite[] sprites;
    [Tooltip("Animation List\n[Forward, Backward, Right, Left]")]
    [SerializeField]private AnimationClip[] anims;
    [Tooltip("Specifies whether sprites or animations are to be displayed")]
    [SerializeField]private bool isAnimated;

    Animator anim;
    SpriteRenderer sr;
    float angle;

    //referencing components (Awake is called when the object is instantiated
    private void Awake()
    {
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Picks the sprite or clip from the camera's direction on the horizontal plane.
        angle = GetAngle();

        //Check if model is vieweed from front
        if(angle >= 225 && angle <= 315) //from front
        {
            ChangeSprite(0);
        }
        //Check if angle is 180+-45 (back)
        else if(angle < 225 && angle > 135) //from back
        {
            ChangeSprite(1);
        }
        //Check if angle is 90+-45 (right)
        else if(angle <= 135 && angle >= 45) //from right
        {
            ChangeSprite(2);
        }
        //Check if angle is 0+-45 (left)
        else if((angle < 45 && angle > 0) || (angle > 315 && angle < 360)) //from left
        {
            ChangeSprite(3);
        }
    }

    #region Changing Sprite
    /// <summary>
    /// Index order is forward, backward, right, left. Both arrays need four entries.
    /// </summary>
    private void ChangeSprite(int index)
    {
        if (isAnimated)
        {
            // Plays the state by the clip's name, so an Animator state must have the same name.
            anim.Play(anims[index].name);
        }
        else
        {
            sr.sprite = sprites[index];
        }
    }
    #endregion

    #region Calculating Angle
    private float GetAngle()
    {
        //get angle between camera and object position
        Vector3 direction = Camera.main.transform.position - transform.position;

        float posX = direction.x;
        float posZ = direction.z;

        // Atan2 returns -180 to 180, so adding 180 gives 0 to 360.
        return Mathf.Atan2(posZ, posX) * Mathf.Rad2Deg + 180; //return angle between 0 and 360
    }
    #endregion
}
