/*
 * Checks the attached ParticleSystem every half second after the object is enabled. Once neither
 * it nor its children have live particles, the GameObject is deactivated or destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{

	/// <summary>
	/// When true, the finished effect is only deactivated, and enabling it again restarts the
	/// polling.
	/// </summary>
	public bool OnlyDeactivate;

	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive () {
		ParticleSystem ps = GetComponent<ParticleSystem>();

		while(true && ps != null) {
			yield return new WaitForSeconds(0.5f);
			if(!ps.IsAlive(true)) {
				if(OnlyDeactivate)
				{
					this.gameObject.SetActive(false);
				} else {
					GameObject.Destroy(gameObject);
				}
				break;
			}
		}
	}
}
