// Stand-in for Unity UI's UnityEngine.UI.Slider: a value kept between minValue and maxValue (rounded when
// wholeNumbers), raising onValueChanged when it changes; left and right moves step it.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_fMin;
		[SerializeField] float m_fMax = 1f;
		[SerializeField] bool m_bWholeNumbers;
		[SerializeField] float m_fValue;

		public SliderEvent onValueChanged { get; } = new SliderEvent();

		public float minValue { get { return m_fMin; } set { m_fMin = value; Set(m_fValue); } }
		public float maxValue { get { return m_fMax; } set { m_fMax = value; Set(m_fValue); } }
		public bool wholeNumbers { get { return m_bWholeNumbers; } set { m_bWholeNumbers = value; Set(m_fValue); } }

		public float value { get { return m_fValue; } set { Set(value); } }

		void Set(float input)
		{
			float f = Mathf.Clamp(input, m_fMin, m_fMax);
			if (m_bWholeNumbers) f = Mathf.Round(f);
			if (f == m_fValue) return;
			m_fValue = f;
			onValueChanged.Invoke(f);
		}

		/// <summary>A left-to-right slider: Left and Right step the value (1 for whole numbers, else a tenth of the range).</summary>
		public override void OnMove(AxisEventData eventData)
		{
			float fStep = m_bWholeNumbers ? 1f : (m_fMax - m_fMin) * 0.1f;
			if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Left) Set(m_fValue - fStep);
			else if (IsActive() && IsInteractable() && eventData.moveDir == MoveDirection.Right) Set(m_fValue + fStep);
			else base.OnMove(eventData);
		}
	}
}
