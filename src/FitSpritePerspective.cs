/*
 * Each frame, scales a sprite to cover or fit the camera's view at a set distance, then places it
 * that far ahead of the camera, facing the same way. Awake caches the sprite's size in world
 * units, and Update compares it with the view's size.
 */
using UnityEngine;

public class FitSpritePerspective : MonoBehaviour {

    public Camera cam;
    public float distance;

    protected SpriteRenderer sr;
    protected Sprite sprite;
    protected float ratio;
    protected Vector2 size;

    public bool fill = true;

	// Use this for initialization
	void Awake () {
        sr = GetComponent<SpriteRenderer>();
        sprite = sr.sprite;
        // World size is the texture rect's pixels divided by pixels per unit.
        size = sprite.textureRect.size / sprite.pixelsPerUnit;
        ratio = size.x / size.y;		
	}
	
	// Update is called once per frame
	void Update () {
        float frustumHeight = GetFrustrumHeight();
        float frustumWidth = GetFrustrumWidth();

        Vector2 scale = transform.localScale;

        float scaleX = frustumWidth / size.x;
        float scaleY = frustumHeight / size.y;

        if (fill)
        {
            // Fill uses the larger scale so both axes cover the view. For a 10x5 view and a 2x2
            // sprite, scaleX is 5 and scaleY is 2.5, so it uses 5.
            if (scaleX > scaleY)
            {
                scale.Set(scaleX, scaleX);
            }
            else
            {
                scale.Set(scaleY, scaleY);
            }
        }
        else
        {
            // If width-based scaling would make the sprite too tall, it uses the height scale, so
            // the sprite fits inside the view.
            if (scaleX * size.y > frustumHeight)
            {
                scale.Set(scaleY, scaleY);
            }
            else
            {
                scale.Set(scaleX, scaleX);
            }
        }

        transform.localScale = scale;

        transform.position = cam.transform.position + cam.transform.forward * distance;

        transform.rotation = Quaternion.LookRotation(cam.transform.forward);
	}

    private float GetFrustrumHeight()
    {
        // The visible height at the distance is 2·distance·tan(half the vertical field of view).
        return 2.0f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    private float GetFrustrumWidth()
    {
        return GetFrustrumHeight() * cam.aspect;
    }
}
