using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    [SerializeField] private float destroyTime = 5.0f;

    private float realTimeToDestroy;

    // Use this for initialization
    void Start () {
        // The deadline uses scaled game time, so a lower timeScale delays destruction.
        realTimeToDestroy = Time.time + destroyTime;
    }

    // Update is called once per frame
    void Update () {
        if (Time.time > realTimeToDestroy)
        {
            Destroy(gameObject);
        }
    }
}
