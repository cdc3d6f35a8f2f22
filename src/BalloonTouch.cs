/*
 * Counts touches on a balloon and decides when it pops. The first touch switches to the simple
 * look and starts item exposure. When more than one item is available, the second touch locks the
 * current item. Later touches count toward the locked item's PopCountForLockedItem. The touches
 * remaining then set the colour index, the shake and the count text, and at zero the balloon pops,
 * gives its reward and hides.
 */
using UnityEngine;

public class BalloonTouch : MonoBehaviour {

	private bool _b_set_text;
	private int _count;
	private bool _popped;
	private BalloonLook _look;
	private Item_Balloon _balloon;
	private BalloonText _text;
	private int _touch_to_go;

	private int _count_effective;

	private int _max_touch_count = 5;

    protected BalloonLook MyLook {
        get {
            if (_look == null) {
                _look = GetComponentInChildren<BalloonLook>();
            }
        
            return _look;
        }
    }

    protected Item_Balloon MyBalloon {
        get {
            if (_balloon == null) {
                _balloon = GetComponentInChildren<Item_Balloon>();
            }
        
            return _balloon;
        }
    }

    protected BalloonText MyText {
        get {
            if (_text == null) {
                _text = GetComponentInChildren<BalloonText>();
            }
        
            return _text;
        }
    }

	void OnEnable () { 
		_count = 0;
		_count_effective = 0;
		MyLook.ShowQuesiontBalloon ();
		_b_set_text = false;
		_popped = false;
	}

	private void IncreaseCount() {
		_count++;

	}

	public void Touched() {
		// Once popped, further touches are ignored until OnEnable resets the state.
		if (_popped) { return; }

		IncreaseCount ();

		if (_count == 1) {
			MyLook.ShowSimpleBalloon ();
			MyBalloon.StartExposingItems ();
		} 
		
		if (MyBalloon.NumberOfAvailableItems == 1) {
			if (_count > 1) {
				_count_effective++;
			}
			_b_set_text = true;
		} else {
			// With several items, the first two touches only reveal and lock an item, so counting
			// starts at the third. With a single item, counting starts at the second touch.
			if (_count == 2) {
				MyBalloon.LockCurrentItem ();
				_b_set_text = true;
			}
			if (_count > 2) {
				_count_effective++;
			}
		}
	

		// Example with several items and a pop count of 3: touches 1 and 2 do not count, touch 3
		// leaves 2 to go, and touch 5 reaches 0 and pops.
		_touch_to_go = MyBalloon.PopCountForLockedItem - _count_effective;

		if (_touch_to_go == 0) {
			Pop ();
			MyText.SetCountText (_touch_to_go);
			return;
		}

		// Fewer remaining touches give a later colour. Example: with 5 colours and 2 to go, the
		// index is 3. The index is held at 0 when the touches remaining exceed the number of
		// colours.
		int index = MyLook.TotalNumColor - _touch_to_go;
		if (index < 0)
			index = 0;

		MyLook.ChangeColor(index);
		MyLook.ShakeAndScale (true);

		// The count text stays unchanged until the item is locked (or, with a single item, from
		// the first touch).
		if (_b_set_text) {
			MyText.SetCountText (_touch_to_go);
		}

	}

	private void Pop() {
		_popped = true;
		MyBalloon.Reward_Item ();
		MyLook.HideBalloon ();

	}

}
