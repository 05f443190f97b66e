using UnityEngine;

/// <summary>
/// Stops a looping effect after effectDuration seconds, since a looping system never ends by
/// itself.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{

	public float effectDuration = 2.5f;

	float m_timer;

	void OnEnable()
	{
		// Reset on every enable, so a reactivated effect runs its full duration again.
		m_timer = effectDuration;
	}

	void Update()
	{
		//When the timer is over, stop emitting particles and disable the translation script
		if (m_timer > 0)
		{
			m_timer -= Time.deltaTime;
			if (m_timer <= 0)
			{
				GetComponent<ParticleSystem>().Stop(true);

				CFX_Demo_Translate _script = gameObject.GetComponent<CFX_Demo_Translate>();
				if (_script != null)
				{
					_script.enabled = false;
				}
			}
		}
	}
}
