/*
 * Pulls every GravityObject inside this trigger toward the field's position on each physics step.
 * Entering the trigger adds the body to the list that FixedUpdate walks, and leaving it removes
 * the body.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravityField : MonoBehaviour
{
    public float forceMultiplier = 1000f;

    List<Rigidbody2D> objects;

    private void Awake()
    {
        objects = new List<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        foreach (Rigidbody2D body in objects)
        {
            // The direction is normalized, so distance does not change the pull, only the
            // direction.
            Vector3 force = (transform.position - body.transform.position).normalized * forceMultiplier * Time.fixedDeltaTime;
            // The force is scaled by mass squared, so heavier bodies accelerate faster. For
            // example, mass 2 gets four times the force of mass 1 and twice its acceleration.
            force *= (body.mass * body.mass);
            body.AddForce(new Vector2(force.x, force.y));
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GravityObject gravityObject = collision.GetComponent<GravityObject>();
        if (gravityObject != null)
        {
            objects.Add(gravityObject.GetComponent<Rigidbody2D>());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        GravityObject gravityObject = collision.GetComponent<GravityObject>();
        if (gravityObject != null)
        {
            objects.Remove(gravityObject.GetComponent<Rigidbody2D>());
        }
    }
}
