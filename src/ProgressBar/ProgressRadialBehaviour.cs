using UnityEngine;
using UnityEngine.UI;
using ProgressBar.Utils;

namespace ProgressBar
{
	/// <summary>
	/// The eagle meter: a radial bar filled by IncrementValue up to its maximum. When full, its button
	/// can be pressed and OnCompleteMethods run. Init starts the eagle ride: the meter empties and
	/// ignores increments until OnEndedEableMode.
	/// </summary>
	public class ProgressRadialBehaviour : MonoBehaviour
	{
		[SerializeField] float m_MaxValue = 100f;
		[SerializeField] Image m_Filler;
		[SerializeField] OnCompleteEvent OnCompleteMethods;

		ProgressValue m_Value;
		bool _eagle_mode;

		ProgressValue MyValue
		{
			get
			{
				if (m_Value == null)
				{
					m_Value = new ProgressValue(0f, m_MaxValue);
				}
				return m_Value;
			}
		}

		public float Value
		{
			get { return MyValue.AsFloat; }
		}

		bool IsFull
		{
			get { return MyValue.Normalized >= 1f; }
		}

		public void IncrementValue(float inc)
		{
			if (_eagle_mode)
			{
				return;
			}

			bool was_full = IsFull;
			MyValue.Set(Mathf.Clamp(Value + inc, 0f, m_MaxValue));
			Refresh();

			if (!was_full && IsFull)
			{
				OnCompleteMethods.Invoke();
			}
		}

		public void Init()
		{
			_eagle_mode = true;
			MyValue.Set(0f);
			Refresh();
		}

		public void OnEndedEableMode()
		{
			_eagle_mode = false;
			Refresh();
		}

		void Refresh()
		{
			m_Filler.fillAmount = MyValue.Normalized;

			Button button = GetComponent<Button>();
			if (button)
			{
				button.interactable = IsFull && !_eagle_mode;
			}
		}
	}
}
