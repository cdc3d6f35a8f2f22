/*
 * Small progress-bar data types: a serializable parameterless UnityEvent, a min/max width pair,
 * and a value against a fixed maximum with derived fraction and percent readings.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ProgressBar.Utils{
	[System.Serializable]
	public class OnCompleteEvent : UnityEvent { }


	public class FillerProperty
	{
		public float MaxWidth;
		public float MinWidth;

		public FillerProperty(float Min, float Max)
		{

			MinWidth = Min;
			MaxWidth = Max;


		}
	}

	public class ProgressValue
	{
		float m_Value;
		float m_MaxValue;

		public ProgressValue(float value, float MaxValue)
		{

			m_Value = value;
			m_MaxValue = MaxValue;
		}


		public void Set(float newValue)
		{

			m_Value = newValue;



		}


		public float AsFloat {

			get{

				return m_Value;

			}
		}

		public int AsInt
		{
			get
			{
				return (int)m_Value;
			}
		}

		public float Normalized{

			get{
				// Divides by the maximum, so 30 of 120 gives 0.25 and PercentAsFloat then gives
				// 25.
				return m_Value / m_MaxValue;

			}

		}


		public float PercentAsFloat{
			get{
				return Normalized * 100;

			}

		}


		public float PercentAsInt{
			get{
				// Truncates, so 33.9 yields 33, returned as a float.
				return (int)PercentAsFloat;
				
			}
			
		}




	}
}
