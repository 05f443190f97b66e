/*
 * Pans and zooms an orthographic camera from keyboard, scroll-wheel and touch input.
 * DesktopController and TouchController only add to the pending amounts targetX, targetY and
 * targetSize. Update then moves the camera by a fraction of each pending amount and subtracts what
 * it applied, so the motion eases toward the target. The background moves by a fifth of each
 * camera step. Touches that land on a meteor or interactable collider set UITouched, which stops
 * single-finger drags from panning.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraMovement : MonoBehaviour
{
    public float zoomSpeed = 20f;
    public float cameraMultiplier = 1f;
    public float followSpeed = 5f;
    public float swipeDivider = 20f;
    public float touchZoomSpeed = 0.2f;
    
    public Transform background;
    /// <summary>
    /// Layer mask for the meteor and interactable layers, used to decide whether a touch landed on
    /// a game object.
    /// </summary>
    private int layer_mask_interactable;
    
    /// <summary>
    /// Pending pan and zoom that input adds to and Update drains. A positive targetSize shrinks
    /// orthographicSize, which zooms in.
    /// </summary>
    float targetX;
    float targetY;
    float targetSize;
    Camera Camera;
    /// <summary>
    /// swipe marks a drag that has passed the 10 px threshold. zoom marks a pinch in progress and
    /// blocks single-finger panning until the touch ends.
    /// </summary>
    bool swipe = false;
    bool zoom = false;
    bool focus = false;
    /// <summary>
    /// Set while the current touch began over an interactable collider; it stops drags from
    /// panning.
    /// </summary>
    bool UITouched = false;
    /// <summary>
    /// fp is the last touch position already used for panning, and lp is the newest one, both in
    /// screen pixels.
    /// </summary>
    Vector2 fp;
    Vector2 lp;

    private void Awake()
    {
        Camera = gameObject.GetComponent<Camera>();
        targetX = 0f;
        targetY = 0f;
        targetSize = 0f;

        layer_mask_interactable = LayerMask.GetMask("meteor", "interactable");
    }

    // Update is called once per frame
    void Update()
    {
        DesktopController();
        TouchController();

        Vector3 newScreenTarget = new Vector3(targetX, targetY, 0f);
        // Lerping from zero scales the remaining offset by followSpeed*deltaTime, clamped to 1.
        // For example, 5*0.02 moves 10% of what is left this frame.
        Vector3 step = Vector3.Lerp(Vector3.zero, newScreenTarget, followSpeed * Time.deltaTime);
        transform.position += step;
        // The background moves one fifth as far as the camera.
        background.position += step / 5 ;

        targetX -= step.x;
        targetY -= step.y;
        // Zoom eases the same way. Subtracting sizeStep means positive pending size zooms in.
        float sizeStep = Mathf.Lerp(0f, targetSize, followSpeed * Time.deltaTime);
        targetSize -= sizeStep;
        Camera.orthographicSize -= sizeStep;

        // Clamping comes after the step, so pending size beyond the 8..40 range still drains but
        // has no effect.
        Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, 8f, 40f);
    }

    void DesktopController()
    {
        // Each frame a key is held adds multiplier times the current size, not scaled by
        // deltaTime, so pans are larger when zoomed out.
        if (Input.GetKey(KeyCode.W))
            targetY += cameraMultiplier * Camera.orthographicSize;
        if (Input.GetKey(KeyCode.S))
            targetY += -cameraMultiplier * Camera.orthographicSize;
        if (Input.GetKey(KeyCode.D))
            targetX += cameraMultiplier * Camera.orthographicSize;
        if (Input.GetKey(KeyCode.A))
            targetX += -cameraMultiplier * Camera.orthographicSize;

        // Scrolling scales with the square root of the size. For example, scroll 1, dt 0.02,
        // zoomSpeed 20 and size 16 give 1*0.02*20*4 = 1.6.
        targetSize += Input.mouseScrollDelta.y * Time.deltaTime * zoomSpeed * Mathf.Sqrt(Camera.orthographicSize);        
    }

    void TouchController()
    {
        // This branch is checked first, so while the first touch is over a collider no pan or
        // pinch branch runs, even with two fingers. The touchCount test comes before the collider
        // check, so GetTouch(0) is only called when a touch exists.
        if (!swipe && Input.touchCount >= 1 && IsPointerOver2DCollider())
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
            {
                UITouched = true;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                UITouched = false;
            }
        }
        else if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            // A new touch resets the reference points and clears swipe.
            if (touch.phase == TouchPhase.Began)
            {
                fp = touch.position;
                lp = touch.position;
                swipe = false;
            }
            else if (touch.phase == TouchPhase.Moved && !zoom)
            {
                lp = touch.position;
                // A drag becomes a swipe once it moves more than 10 px from fp. After that, every
                // move pans.
                if (Mathf.Sqrt((lp.x - fp.x) * (lp.x - fp.x) + (lp.y - fp.y) * (lp.y - fp.y)) > 10f || swipe)
                {
                    swipe = true;
                    focus = false;
                    // The pan scales with orthographicSize once: a 10 px drag at size 20 with
                    // divider 20 gives 10*20/20 = 10 units.
                    float dx = (fp.x - lp.x) * Camera.orthographicSize / swipeDivider;
                    float dy = (fp.y - lp.y) * Camera.orthographicSize / swipeDivider;
                    if (!UITouched)
                    {
                        targetX += dx;
                        targetY += dy;
                    }
                    // Moving fp to lp makes the next pan use only the movement since this frame.
                    fp = lp;
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                if (!swipe && !zoom)
                {
                    lp = touch.position;                    
                }
                swipe = false;
                zoom = false;
                UITouched = false;
            }
        }
        else if (Input.touchCount == 2)
        {
            // Previous finger positions are rebuilt from deltaPosition to measure how much the
            // pinch changed this frame.
            zoom = true;
            Touch t_zero = Input.GetTouch(0);
            Touch t_one = Input.GetTouch(1);

            Vector2 past_zero = t_zero.position - t_zero.deltaPosition;
            Vector2 past_one = t_one.position - t_one.deltaPosition;

            float past_mag = (past_zero - past_one).magnitude;
            float cur_mag = (t_zero.position - t_one.position).magnitude;

            // diff is positive when the fingers move together. For example, going from 200 px to
            // 180 px apart with dt 0.02, touchZoomSpeed 0.2 and size 16 gives 20*0.02*0.2*4 = 0.32
            // subtracted from targetSize, which zooms out.
            float diff = past_mag - cur_mag;
            if (!UITouched)
            {
                targetSize -= diff * Time.deltaTime * touchZoomSpeed * Mathf.Sqrt(Camera.orthographicSize);
            }
            else if (UITouched)
            {
                targetSize -= diff * Time.deltaTime * touchZoomSpeed * Mathf.Sqrt(Camera.orthographicSize);
            }

            // If only one finger lifts, zoom stays set until the single-touch Ended branch clears
            // it.
            if (t_zero.phase == TouchPhase.Ended && t_one.phase == TouchPhase.Ended)
            {
                zoom = false;
            }
        }
    }

    /// <summary>
    /// Raycasts against every EventSystem raycaster at the mouse position and returns true if
    /// anything was hit.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);

        return results.Count > 0;
    }

    bool IsPointerOver2DCollider()
    {
        // Converts the first touch to world space and tests for a 2D collider on the meteor or
        // interactable layers at that point.
        Vector3 worldPoint = Camera.ScreenToWorldPoint(Input.GetTouch(0).position);
        Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), layer_mask_interactable);
        if (hit)
        {
            return true;
        }

        return false;
    }
}
