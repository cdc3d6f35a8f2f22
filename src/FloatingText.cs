/*
 * Holds an animated text label whose object destroys itself once the animation clip has played
 * through.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
    public Animation _anim;

    private Text _text;

    void OnEnable()
    {
        Destroy(gameObject, _anim.clip.length);
        _text = _anim.GetComponent<Text>();
    }

    public void SetText(string text)
    {
        _text.text = text;
    }
}
