/*
 * Pulses the alpha of an Image and/or Text on the same object along a cosine wave, leaving their
 * RGB unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkingObject : MonoBehaviour {
	public float				speed = 1.0f;
	public float				limit_alpha = -1f;
	
	private Image				_image;
	private Text				_text;
	
	private bool				b_on;
	

	// Use this for initialization
	void Start () {
		_image = GetComponent<Image>();
		_text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
			// Alpha runs from 0 to 2 as the cosine goes from 1 to -1; frames below limit_alpha are
			// skipped and keep the last colour, so the default of -1 never skips.
			float alpha = 1f - (Mathf.Cos( Time.time * speed ));
			
			if( limit_alpha > alpha ) {
				return;
			}
			
			if( _image ) {
				_image.color = new Color( _image.color.r, _image.color.g, _image.color.b, alpha );
			}
			if( _text ) {
				_text.color = new Color( _text.color.r, _text.color.g, _text.color.b, alpha );
			}
	}
}
