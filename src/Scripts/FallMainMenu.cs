/*
 * Makes the menu character blink for as long as the coroutine runs. After a random 2–5 s pause,
 * both eyes are squashed to 10% height for 0.15 s. When Random.value exceeds 0.65, roughly a third
 * of the time, a second quick blink comes first.
 */
using UnityEngine;
using System.Collections;

public class FallMainMenu : MonoBehaviour
{
	[SerializeField]
	private Transform								m_leftEye;

	[SerializeField]
	private Transform								m_rightEye;


	private void Start()
	{
		StartCoroutine(Blink());
	}

	private IEnumerator Blink()
	{
		while (true)
		{
			// WaitForSeconds uses scaled time, unlike the cutscene waits, so the blinking halts
			// while the time scale is zero.
			yield return new WaitForSeconds(Random.Range(2.0f, 5.0f));

			m_leftEye.transform.localScale				= new Vector3(1.0f, 0.1f, 1.0f);
			m_rightEye.transform.localScale				= new Vector3(1.0f, 0.1f, 1.0f);

			bool doubleBlink							= Random.value > 0.65f;

			if (doubleBlink)
			{
				yield return new WaitForSeconds(0.15f);

				m_leftEye.transform.localScale			= Vector3.one;
				m_rightEye.transform.localScale			= Vector3.one;

				yield return new WaitForSeconds(0.15f);

				m_leftEye.transform.localScale			= new Vector3(1.0f, 0.1f, 1.0f);
				m_rightEye.transform.localScale			= new Vector3(1.0f, 0.1f, 1.0f);
			}

			yield return new WaitForSeconds(0.15f);

			m_leftEye.transform.localScale				= Vector3.one;
			m_rightEye.transform.localScale				= Vector3.one;
		}
	}
}
