using UnityEngine;

/// <summary>
/// The first-run tutorial's switch and its pointing finger. The tutorial is on while the save says
/// it was never played.
/// </summary>
public class TutorialManager : Singleton_Destroy<TutorialManager>
{
	public static TutorialManager Instance
	{
		get { return InstanceBase; }
	}

	/// <summary>
	/// Coin prefab thrown to the player as the tutorial's reward.
	/// </summary>
	public GameObject _reward_item;

	[SerializeField] GameObject _finger;
	[SerializeField] GameObject _finger_touch;
	[SerializeField] Transform _eagle_button;

	bool _is_tutorial_on;

	public bool IsTutorialOn
	{
		get { return _is_tutorial_on; }
		set { _is_tutorial_on = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		_is_tutorial_on = !DataManager.Instance.HasTutorialPlayed;
		_finger.SetActive(false);
	}

	public void ShowFinger(bool show)
	{
		_finger.SetActive(show);
	}

	public void Finger_Touch(bool touch)
	{
		_finger_touch.SetActive(touch);
	}

	public void MoveFingerToEagleButton()
	{
		_finger.transform.position = _eagle_button.position;
	}
}
