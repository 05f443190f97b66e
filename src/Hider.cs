/*
 * Destroys its own GameObject when Hide is called.
 */
using UnityEngine;

public class Hider : MonoBehaviour
{
    public void Hide()
    {
        Destroy(this.gameObject);
    }
}
