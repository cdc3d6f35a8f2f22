/*
 * Shows the tutorial's stepping stones one at a time by fading them. RearrangeStone fades out
 * every other active stone, waits 0.3 seconds, then fades in the stone at the given index. Fades
 * tween the material's _Color alpha over 0.5 seconds with DOTween.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SteppingStoneTutorial : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _stepping_stones;

	[SerializeField]
	private GameObject _dummy_coins;

	public int MaxStoneCount
	{
		get { return _stepping_stones.Length; }
	}

	/// <summary>
	/// The score is used directly as the stone index, so it must be below MaxStoneCount.
	/// </summary>
	public void RearrangeStone(int score)
	{
		StartCoroutine (ShowOneStone (score));

	}
	public void ShowRewardDummyCoins(bool val)
	{
		_dummy_coins.SetActive (val);
	}

	public IEnumerator ShowOneStone(int index)
	{
		for (int i = 0; i < _stepping_stones.Length; i++) 
		{
			if (i != index && IsActive(i)) 
			{
				ShowStone (i, false);
			}
		}

		yield return new WaitForSeconds (0.3f);

		ShowStone (index, true);
	}

	private bool IsActive(int index)
	{
		return _stepping_stones [index].activeSelf;
	}

	public void ShowStone(int index, bool val)
	{
		Fade(index, val);
	}

	private void Fade(int index, bool show)
	{
		SteppingStone stone = _stepping_stones [index].GetComponent<SteppingStone> ();
		Color color = stone.MyRenderer.material.GetColor ("_Color");
		Color final = color;

		if (show) 
		{
			_stepping_stones [index].SetActive (show);
			// The stone starts fully transparent and is activated first, so the tween is visible.
			color.a = 0;
			final.a = 1;
			stone.MyRenderer.material.SetColor ("_Color", color);
			stone.MyRenderer.material.DOColor (final, "_Color", 0.5f);
		} 
		else 
		{
			final.a = 0;
			// The stone is deactivated only after its fade-out completes.
			stone.MyRenderer.material.DOColor (final, "_Color", 0.5f).OnComplete (()=>
				{
					_stepping_stones [index].SetActive (show);
				}
			);
		}
	}
}
