/*
 * Runs two TextMesh labels on a balloon: a count of touches remaining and a blinking "HIT ME"
 * prompt. SetCountText shows the count when it is positive; otherwise it clears the count and
 * brings the prompt back. OnEnable resets the balloon to the prompt with an empty count.
 */
using UnityEngine;

public class BalloonText : MonoBehaviour {

	[SerializeField] TextMesh _go_count_text;
	[SerializeField] TextMesh _go_touch_me_text;

	private bool _b_show_touch_me_text;


	/// <summary>
	/// This also sets the blink flag, so hiding the labels stops Update from changing the prompt's
	/// alpha.
	/// </summary>
	public void SetActiveBalloonText(bool val) {
		_b_show_touch_me_text = val;

		_go_count_text.gameObject.SetActive (val);
		_go_touch_me_text.gameObject.SetActive (val);
	}

	void OnEnable () {
		_go_count_text.text = string.Empty;
		SetTouchMeText (true);
		SetActiveBalloonText (true);
	}

	private void SetTouchMeText(bool _b_show) {
		_b_show_touch_me_text = _b_show;
		if(_b_show_touch_me_text) {
			_go_touch_me_text.text = "HIT ME";
		}else{
			_go_touch_me_text.text = string.Empty;
		}
	}

	void Update () {
		if (_b_show_touch_me_text) {
			
			// The alpha follows cos(3t), which repeats about every 2.1 seconds (2π/3).
			_go_touch_me_text.color = new Color (_go_touch_me_text.color.r, _go_touch_me_text.color.g, _go_touch_me_text.color.b, Mathf.Cos (Time.time * 3));

		}
	} 

	/// <summary>
	/// Counts from 5 down to 1 each get a fixed colour; any other value leaves the colour
	/// unchanged.
	/// </summary>
	private void SetTextColor(int touch_to_go) {
		switch (touch_to_go) {
		case 5:
			_go_count_text.color = Color.gray;
			break;
		case 4:
			_go_count_text.color = new Color (1.0f, 0.89411765f, 0.0f);
			break;
		case 3:
			_go_count_text.color = new Color (0.5882353f, 1.0f, 0.0f);
			break;
		case 2:
			_go_count_text.color = new Color (1.0f, 0.63529414f, 0.0f);
			break;
		case 1:
			_go_count_text.color = new Color (1.0f, 0.12941177f, 0.3529412f);
			break;

		}
	}

	public void SetCountText(int touch_to_go) {
		// A count of zero or less hides the number and shows "HIT ME" again.
		if (touch_to_go > 0) {
			_go_count_text.text = touch_to_go.ToString ();
			SetTouchMeText (false);

		} else {
			_go_count_text.text = string.Empty;
			SetTouchMeText (true);
		}
	}
}
