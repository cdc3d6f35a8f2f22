/*
 * Static helpers spawn the floating text prefab under the Canvas at the screen point that a world
 * position maps to through the Camera_Jump camera. Initialize must run before either
 * CreateFloatingText overload, since both use the cached prefab, canvas and camera; the prefab and
 * camera are looked up only when not yet cached, while the canvas is looked up again on every
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingTextController : MonoBehaviour
{
    private static FloatingText _floating_text;
    private static GameObject canvas;
    private static Camera _camera_jump;

    public static void Initialize()
    {
        canvas = GameObject.Find("Canvas");
        if (!_floating_text)
        {
            _floating_text = Resources.Load<FloatingText>("Prefabs/FloatingTextParent");
        }

        if (_camera_jump == null)
        {
            _camera_jump = GameObject.Find("Camera_Jump").GetComponent<Camera>();
        }
    }

    /// <summary>
    /// The location's position is read once, so the text does not follow the transform afterwards.
    /// </summary>
    public static void CreateFloatingText(string text, Transform location)
    {
        FloatingText instance = Instantiate(_floating_text);
        Vector2 screenPosition = _camera_jump.WorldToScreenPoint(location.position);

        instance.transform.SetParent(canvas.transform, false);
        instance.transform.position = screenPosition;
        instance.SetText(text);
    }

    public static void CreateFloatingText(string text, Vector3 position)
    {
        FloatingText instance = Instantiate(_floating_text);
        Vector2 screenPosition = _camera_jump.WorldToScreenPoint(position);

        instance.transform.SetParent(canvas.transform, false);
        instance.transform.position = screenPosition;
        instance.SetText(text);
    }
}
