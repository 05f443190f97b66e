/*
 * A spinning meteor that splits into four smaller meteors and an explosion when it is clicked or
 * when it collides with anything. FixedUpdate applies the same torque on every step. OnMouseDown
 * spawns four prefab meteors two units out along local up, down, right and left. It shrinks each
 * one by ChildScale, pushes each away from the center through its Interactable, and then destroys
 * itself. OnCollisionEnter2D sets bypass so the split runs without a mouse button.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class QuadMeteor : MonoBehaviour
{
    public float ForceMultiplier = 1000f;
    public float ChildScale = 0.2f;
    public float TorqueAmount = 100f;
    bool bypass = false;
    Rigidbody2D rigidbody2D;

    private void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        rigidbody2D.AddTorque(TorqueAmount);
    }

    private void OnMouseDown()
    {
        if (Input.GetMouseButton(0) || bypass)
        {
            // Destroy takes effect only at the end of the frame, so the collider is disabled first
            // to stop further clicks or collisions on this meteor.
            GetComponent<CircleCollider2D>().enabled = false;
            GameObject child = Instantiate(Resources.Load<GameObject>("prefabs/meteor"));
            child.transform.position = (transform.position + (transform.up * 2f));
            // ChildScale multiplies the prefab's own scale, not this meteor's. For example, 0.2
            // gives one fifth of the prefab size.
            child.transform.localScale = child.transform.localScale * ChildScale;
            // The push points from this meteor's center through the child's spawn point, with
            // length ForceMultiplier.
            child.GetComponent<Interactable>().AddForce3D((child.transform.position - transform.position).normalized * ForceMultiplier);

            child = Instantiate(Resources.Load<GameObject>("prefabs/meteor"));
            child.transform.position = (transform.position + (transform.up * -2f));
            child.transform.localScale = child.transform.localScale * ChildScale;
            child.GetComponent<Interactable>().AddForce3D((child.transform.position - transform.position).normalized * ForceMultiplier);

            child = Instantiate(Resources.Load<GameObject>("prefabs/meteor"));
            child.transform.position =(transform.position + (transform.right * 2f));
            child.transform.localScale = child.transform.localScale * ChildScale;
            child.GetComponent<Interactable>().AddForce3D((child.transform.position - transform.position).normalized * ForceMultiplier);

            child = Instantiate(Resources.Load<GameObject>("prefabs/meteor"));
            child.transform.position = (transform.position + (transform.right * -2f));
            child.transform.localScale = child.transform.localScale * ChildScale;
            child.GetComponent<Interactable>().AddForce3D((child.transform.position - transform.position).normalized * ForceMultiplier);

            GameObject explosion = Instantiate(Resources.Load<GameObject>("prefabs/explosion"));
            explosion.transform.position = this.transform.position;

            Destroy(this.gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        bypass = true;
        OnMouseDown();
    }
}
