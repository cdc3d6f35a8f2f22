/*
 * Turns pointer input on its background Image into a direction in the x/z plane, clamped to length
 * 1, and moves the knob image to match. Pointer down reuses the drag path so a tap registers at
 * once; pointer up zeroes direction and knob and raises bTouchUp.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    public Image bgImg;
    public Image jsImg;
    public Vector3 InputDirection { set; get; }
    public bool bTouchUp = false;

	void Start() 
    {
        bgImg = GetComponent<Image>();
        // Index 0 is the background's own Image, so the knob is the first child Image; at least
        // one is required.
        jsImg = GetComponentsInChildren<Image>()[1];
        InputDirection = Vector3.zero;
	}

	protected void OnEnable()
	{
		bTouchUp = false;
	}

    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos = Vector2.zero;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImg.rectTransform, ped.position, ped.pressEventCamera, out pos))
        {
			// Local point over size gives a fraction from the pivot; pivot 0 maps 0..1 to -1..1
			// via *2-1, pivot 1 maps -1..0 via *2+1. With pivot 0, the centre gives 0 and the far
			// edge 1.
			pos.x = (pos.x / bgImg.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgImg.rectTransform.sizeDelta.y);
            
            float x = bgImg.rectTransform.pivot.x == 1 ? pos.x * 2 + 1 : pos.x * 2 - 1;
            float z = bgImg.rectTransform.pivot.y == 1 ? pos.y * 2 + 1 : pos.y * 2 - 1;
            InputDirection = new Vector3(x, 0 , z);
            InputDirection = (InputDirection.magnitude > 1) ? InputDirection.normalized : InputDirection;

			//실제 움직인 image 부분 손가락으로 터치가 제한 되므로, 이 값은 실제 이미지의 움직임이며, 실제 방향값은 InputDirection이다.
			jsImg.rectTransform.anchoredPosition = new Vector2(InputDirection.x * (bgImg.rectTransform.sizeDelta.x / 3), InputDirection.z * (bgImg.rectTransform.sizeDelta.y / 3));

            Debug.Log(InputDirection);
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
		Debug.Log("Down");
		bTouchUp = false;
        OnDrag(ped);
        
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
		Debug.Log("Up");
		bTouchUp = true;
        InputDirection = Vector3.zero;
		jsImg.rectTransform.anchoredPosition = Vector3.zero;
    }
}
