/*
 * Moves the object every frame along a direction chosen once at Start, and can also add a gravity
 * offset.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{

	public float speed = 30.0f;
	public bool gravity;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;

	Vector3 dir;

	// Use this for initialization
	void Start ()
	{
		// The random vector is normalized before Scale, so axis masks its components; for example,
		// axis (1,0,0) keeps only x. baseDir is then added.
		dir = new Vector3(Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f), Random.Range(0.0f, 360.0f)).normalized;
		dir.Scale(axis);
		dir += baseDir;

	}

	// Update is called once per frame
	void Update ()
	{
		transform.Translate(dir * speed * Time.deltaTime);

		if (gravity)
		{
			// Gravity is applied as a fixed offset each frame and does not build up like an
			// acceleration.
			transform.Translate(Physics.gravity * Time.deltaTime);
		}
	}
}
