/*
 * Steers a physics-driven rocket toward an ordered list of waypoints and handles its crash. After
 * a launch delay, each physics step pushes along the nose and turns toward the first remaining
 * target, which is dropped once the rocket is close enough. A fast collision explodes the rocket:
 * hitting a planet loses the game, and anything else may split it into two smaller rockets.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class RocketController : MonoBehaviour
{
    [SerializeField]
    private float targetThreshold = 3;
    [SerializeField]
    private float maximumThrust = 1;
    [SerializeField]
    private float maximumTorque = 1;
    [SerializeField]
    private float doubleRocketSpan = 1;
    [SerializeField]
    private float timeToLaunch = 1;
    [SerializeField]
    private List<Transform> targets;
    [SerializeField]
    private List<Transform> secendaryTargets;
    private float launchTime;

    [SerializeField]
    private GameObject miniRocketPrefab;

    private Rigidbody2D rigidbody2D;

    private GameManager gameManager;
    

    private void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        // Absolute time before which no thrust is applied.
        launchTime = Time.time + timeToLaunch;
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Start()
    {
        gameManager.AddRocket(gameObject);
    }

    private void FixedUpdate()
    {
        if (Time.time > launchTime && targets.Count>0)
        {
            // Signed angle from the nose to the target, converted to radians; a positive value
            // means the target lies counterclockwise.
            float angle = Vector3.SignedAngle(transform.up, (targets[0].position - transform.position).normalized, Vector3.forward) * Mathf.PI / 180;
            float thrust = Mathf.Cos(angle)* maximumThrust;
            // Thrust is zero when the target is more than 90 degrees off the nose, so the rocket
            // never pushes backward.
            thrust =  thrust>0? thrust : 0;
            // Full torque beyond 30 degrees; inside that, 2·sin scales it down, and at exactly 30
            // degrees 2·sin(π/6)=1 gives full torque, so there is no jump.
            float torque = Mathf.Abs(angle) > Mathf.PI / 6 ? Mathf.Sign(angle) * maximumTorque : 2* Mathf.Sin(angle) * maximumTorque;
            rigidbody2D.AddForce(transform.up * thrust);
            rigidbody2D.AddTorque(torque);
        }
        if (targets.Count > 0)
        {
            // This check also runs before launch, so a target already in range is skipped.
            if ((transform.position - targets[0].position).magnitude < targetThreshold){
                targets.RemoveAt(0);
            }
        }        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (rigidbody2D.velocity.magnitude > 1)
        {
            var expl = Instantiate(Resources.Load<GameObject>("prefabs/explosion"));
            expl.transform.position=transform.position;

            if (collision.collider.tag.Equals("Planet"))
            {                
                gameManager.LostGame();
                
            }
            else
            {
                if (miniRocketPrefab!=null)
                {
                    GameObject rocket =  Instantiate(miniRocketPrefab);
                    rocket.transform.position = transform.position + transform.right * doubleRocketSpan;
                    // The first mini rocket gets this rocket's list object itself and shares its
                    // remaining targets.
                    rocket.GetComponent<RocketController>().targets = targets;
                    var rocket2 = Instantiate(miniRocketPrefab);
                    rocket2.transform.position = transform.position + transform.right * (-1) * doubleRocketSpan;
                    rocket2.GetComponent<RocketController>().targets = secendaryTargets;
                }

                gameManager.RocketDestroyed(gameObject);
            }
            Destroy(gameObject);
        }
    }
}
