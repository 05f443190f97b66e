/*
 * Marks bodies that GravityField pulls; it needs a Rigidbody2D on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class GravityObject : MonoBehaviour
{

}
