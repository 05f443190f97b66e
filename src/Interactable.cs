/*
 * Lets the player flick a 2D physics body by pressing on it and dragging. OnMouseDown records the
 * start point, and FixedUpdate applies one drag-scaled force once the pointer moves far enough.
 * Any collision swaps the object for an explosion prefab.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public float forcePower = 10000f;
    private float swipeThreshold = 3f;
    private bool held;
    private Vector2 startPos;
    private Rigidbody2D rb;
    private void Awake() {
        rb = gameObject.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        if (held)
        {

            Vector2 currPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            
            // Distances are in world units, so a 4-unit drag fires and a 2-unit drag keeps
            // waiting.
            if ((currPos - startPos).magnitude > swipeThreshold)
            {
                // Clearing held first allows only one push per press.
                held = false;
                // With fixedDeltaTime 0.02, a 4-unit drag gives a force of 800.
                Vector2 dragVector = (currPos - startPos) * forcePower * Time.fixedDeltaTime;
                rb.AddForce(dragVector);
            }
        }
    }

    private void OnMouseDown() {
        if (Input.GetMouseButton(0)) {
            startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            held = true;
        }
    }
    private void OnMouseUp() {
        held = false;
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        GameObject boom = Object.Instantiate(Resources.Load<GameObject>("prefabs/explosion"));
        boom.transform.position = transform.position;
        Destroy(this.gameObject);
    }
    public void AddForce3D(Vector3 force3D) {
        // The z component is dropped.
        Vector2 force2D = new Vector2(force3D.x, force3D.y);
        rb.AddForce(force2D);
    }
}
