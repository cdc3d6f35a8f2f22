/*
 * When started, activates only the light whose index equals the current theme type and deactivates
 * the rest.
 */
using UnityEngine;

public class SummoneeLight : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _lights;

	void Start()
	{
		for (int i = 0; i < _lights.Length; i++) 
		{
			if (i == (int)LevelManager.Instance.GetCurrentThemeType ()) 
			{
				_lights [i].SetActive (true);
			} 
			else 
			{
				_lights [i].SetActive (false);
			}
		}
	}
}
