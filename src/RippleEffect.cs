using UnityEngine;

/// <summary>
/// A ring effect whose size is given when it is spawned, e.g. growing with the jump charge.
/// </summary>
public class RippleEffect : MonoBehaviour
{
	public void SetNewScale(Vector3 scale)
	{
		transform.localScale = scale;
	}
}
