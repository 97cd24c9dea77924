/*
 * Moves a sprite background by a fraction of the camera's per-frame movement to create parallax.
 * Once the camera gets a full texture width away horizontally, the background snaps back under it,
 * so it can scroll sideways without end. Start records the camera position and sizes the sprite,
 * LateUpdate applies the movement, and ChangeSprite swaps the art and recomputes the sizes.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    [SerializeField] private Transform cameraTransform;

    [SerializeField] private float startingOffsetY;

    [SerializeField] private float backgroundWidth;

    [SerializeField, Range(0f, 1f)] private float parallaxMultiplierX;
    [SerializeField, Range(0f, 1f)] private float parallaxMultiplierY;

    private Vector3 lastCameraPosition;

    private float textureUnitSizeX;

    private void Start()
    {
        // The offset is subtracted here, so the first LateUpdate sees a y delta of
        // startingOffsetY. That shifts the background by startingOffsetY × parallaxMultiplierY,
        // e.g. 4 × 0.5 = 2 units.
        lastCameraPosition = cameraTransform.position - new Vector3(0, startingOffsetY);

        textureUnitSizeX = GetTextureUnitSizeX();
        GetComponent<SpriteRenderer>().size = new Vector2(backgroundWidth, GetTextureUnitSizeY());
    }

    private void LateUpdate()
    {
        Vector3 deltaMovement = cameraTransform.position - lastCameraPosition;

        //Applying movement to the background
        transform.position -= new Vector3(deltaMovement.x * parallaxMultiplierX, deltaMovement.y * parallaxMultiplierY);

        lastCameraPosition = cameraTransform.position;

        //Wrapping X axis so that endless horizontal scrolling can occur
        if (Mathf.Abs(cameraTransform.position.x - transform.position.x) > textureUnitSizeX)
        {
            // Only x is reset, so the vertical parallax offset built up so far is kept.
            transform.position = new Vector3(cameraTransform.position.x, transform.position.y);
        }
    }

    private float GetTextureUnitSizeX()
    {
        Sprite sprite = GetComponent<SpriteRenderer>().sprite;
        // Converts pixels to world units: a 512 px wide texture at 100 pixels per unit gives 5.12,
        // which becomes the wrap threshold.
        return sprite.texture.width / sprite.pixelsPerUnit;
    }

    private float GetTextureUnitSizeY()
    {
        Sprite sprite = GetComponent<SpriteRenderer>().sprite;
        return sprite.texture.height / sprite.pixelsPerUnit;
    }

    public void ChangeSprite(Sprite sprite)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;

        // Recomputed so the wrap threshold and the sprite height match the new texture.
        textureUnitSizeX = GetTextureUnitSizeX();
        spriteRenderer.size = new Vector2(backgroundWidth, GetTextureUnitSizeY());
    }
}
