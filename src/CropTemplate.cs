/*
 * A placeable crop that behaves as a placement preview until it is placed. While unplaced, each
 * frame it tests for ground and for overlapping props, sets canBePlaced, and tints the preview
 * sprites green or red. PlaceItemToWorld switches it to placed: it resets the tint to white, plays
 * placement effects and sets objectPlaced, after which Update only advances currTime. SetupInfo
 * stores the item and biome.
 */
using UnityEngine;

public class CropTemplate : MonoBehaviour
{
    public ItemInfo cropItemInfo;

    [Space]
    public Vector3 propSize = Vector3.one;
    public Vector3 propSize_offset;
    public Vector3 placeOffset;
    public bool canBePlaced;
    float currTime;
    int currPhase;
    float cropPhaseDuration;
    bool objectPlaced;

    /// <summary>
    /// -1 marks no biome yet; SetupInfo ignores any call whose biome equals the stored one, so an
    /// item from the same biome is not swapped in.
    /// </summary>
    int cropBiome = -1;
    [Header("REFERENCES")]
    MatTintColor matTintColor;
    public Animator anim;
    public BoxCollider coll;

    public Color previewColorGreen;
    public Color previewColorRed;
    public SpriteRenderer[] spriteRenderersFinal;
    public SpriteRenderer[] spriteRenderers;
    public GameObject placeParticles;

    void Start() {
        cropBiome = -1;
        matTintColor = GetComponent<MatTintColor>();
        // Restarts the "Hit" animation from time 0 on the default layer.
        anim.Play("Hit", -1, 0);

        // Final renderers start hidden and preview renderers start shown.
        for (int i = 0; i < spriteRenderersFinal.Length; i++) {
            spriteRenderersFinal[i].enabled = false;
        }
        for (int i = 0; i < spriteRenderers.Length; i++) {
            spriteRenderers[i].enabled = true;
        }
    }

    public void SetupInfo(ItemInfo _itemInfo, int _biomeTarget) {
        if (cropBiome == _biomeTarget) return;
        cropBiome = _biomeTarget;
        cropItemInfo = _itemInfo;
    }

    private void Update() {
        if (objectPlaced) {
            currTime += Time.deltaTime;

            float _tGrowth = currTime;
        }
        else {
            // Placeable only with ground below and no blocking props.
            if (CheckIfThereIsGround(transform.position) && !CheckIfNearProps(transform.position)) {
                canBePlaced = true;
            }
            else {
                canBePlaced = false;
            }
            UpdatePreviewState();
        }

    }

    void UpdateFinalSprite() {
        for (int i = 0; i < spriteRenderersFinal.Length; i++) {
        }
    }

    public bool CheckIfNearProps(Vector3 pos) {

        // OverlapBox takes half extents, so propSize is the full size; a propSize of (1,1,1) gives
        // halves of 0.5.
        Vector3 box = new Vector3(propSize.x / 2, propSize.y / 2, propSize.z / 2);
        Collider[] hitColliders = Physics.OverlapBox(pos + propSize_offset + new Vector3(0, 0.1f, 0), box, Quaternion.identity, LayerMask.GetMask("Solid", "Interact", "Obstacle"));
        // A single overlapping collider is tolerated; two or more count as blocked.
        if (hitColliders.Length > 1) {
            return true;
        }
        else {
            return false;
        }
    }

    public bool CheckIfThereIsGround(Vector3 pos) {
        return false;
    }

    public void UpdatePreviewState() {
        if (canBePlaced) {
            ChangeMat(previewColorGreen);
        }
        else {
            ChangeMat(previewColorRed);
        }
    }


    /// <summary>
    /// Sets the tint color of every preview renderer; no material is changed.
    /// </summary>
    void ChangeMat(Color _mat) {
        for (int i = 0; i < spriteRenderers.Length; i++) {
            spriteRenderers[i].color = _mat;
        }
    }

    /// <summary>
    /// White removes the preview tint, on the preview renderers only.
    /// </summary>
    void ChangeFinalMat() {
        for (int i = 0; i < spriteRenderers.Length; i++) {
            spriteRenderers[i].color = Color.white;
        }
    }

    public void PlaceItemToWorld() {
        print(1111);
        MusicManager.instance.AddVolume(1, 0.5f);

        ChangeFinalMat();
        anim.Play("Hit", -1, 0);
        // matTintColor is fetched in Start, so this needs Start to have run first.
        matTintColor.FlashMe();
        // Growth time and phase count from the moment of placement.
        currPhase = 0;
        currTime = 0;
        objectPlaced = true;
        AudioManager2.instance.PlaySound("PlaceObject");

        Instantiate(placeParticles, transform.position, Quaternion.identity);

        // Two shakes, one on position and one on rotation, both with the FadeInOut25 curve.
        CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        CameraShake.instance.Add(0.2f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
    }

    private void OnDrawGizmosSelected() {
        // Draws the full-size check box, without the 0.1 lift used in CheckIfNearProps.
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(transform.position + propSize_offset, new Vector3(propSize.x, propSize.y, propSize.z));
    }

    /// <summary>
    /// Gives both renderer sets the same sprite.
    /// </summary>
    public void ChangeSprite(Sprite _sprite) {
        for (int i = 0; i < spriteRenderersFinal.Length; i++) {
            spriteRenderersFinal[i].sprite = _sprite;
        }
        for (int i = 0; i < spriteRenderers.Length; i++) {
            spriteRenderers[i].sprite = _sprite;
        }
    }
}
