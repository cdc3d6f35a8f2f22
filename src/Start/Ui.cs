using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Part of the game's start (scene files are not shipped): small makers of the scene objects the
/// scene files held.
/// </summary>
public static class Ui
{
	/// <summary>
	/// A UI object under the parent, at the given screen offset from it.
	/// </summary>
	public static GameObject Go(Transform parent, string name, bool active = true, float x = 0f, float y = 0f)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
		go.SetActive(active);
		return go;
	}

	public static Text Label(Transform parent, string name, string text = "", bool active = true)
	{
		Text label = Go(parent, name, active).AddComponent<Text>();
		label.text = text;
		return label;
	}

	public static Image Picture(Transform parent, string name, bool active = true)
	{
		return Go(parent, name, active).AddComponent<Image>();
	}

	public static Button Btn(Transform parent, string name, UnityAction onClick, bool active = true, float x = 0f, float y = 0f)
	{
		GameObject go = Go(parent, name, active, x, y);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (onClick != null)
		{
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	/// <summary>
	/// A text that a legacy Animation plays (the title's fading text, the HUD's bonus texts).
	/// </summary>
	public static Text AnimatedLabel(Transform parent, string name, string text = "", bool active = true)
	{
		Text label = Label(parent, name, text, active);
		label.gameObject.AddComponent<Animation>();
		return label;
	}

	/// <summary>
	/// A plain object (not UI) under the parent at a local position.
	/// </summary>
	public static GameObject Obj(Transform parent, string name, Vector3 local, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = local;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A scene's root: it stays off while the scene is put together and its scripts wake once it is
	/// switched on, as when Unity loads a scene file.
	/// </summary>
	public static GameObject SceneRoot(string name)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		return root;
	}

	/// <summary>
	/// A blank picture: the game's art is not shipped.
	/// </summary>
	public static Sprite BlankSprite()
	{
		return Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// A blank sound of half a second: the game's audio is not shipped.
	/// </summary>
	public static AudioClip Sound(string name)
	{
		return AudioClip.Create(name, 22050, 1, 44100, false);
	}
}
