/*
 * Edits a color with R, G, B and optional A sliders, shows each channel as 0–255 text and previews
 * the color opaque. The sliders are the source of truth: Update rebuilds the color from them every
 * frame, and the CurrColor setter only moves the sliders.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;

namespace UI
{
public class ChangeColor : MonoBehaviour
{
	public Slider m_changeR = null;
	public Slider m_changeG = null;
	public Slider m_changeB = null;
	public Slider m_changeA = null;

	public Text m_valueR = null;
	public Text m_valueG = null;
	public Text m_valueB = null;
	public Text m_valueA = null;

	public Image m_valueView = null;

	Color m_color = Color.white;

	public Color CurrColor { 
		get { return m_color; }
		// Setting the color moves the sliders. The next Update then reads them back into m_color.
		set { 
			m_color = value;
			m_changeR.value = m_color.r;
			m_changeG.value = m_color.g;
			m_changeB.value = m_color.b;
			if(m_changeA != null)
				m_changeA.value = m_color.a;
		}
	}

	void Update()
	{
		// Without an alpha slider, alpha is fixed at 0.5.
		m_color = new Color(m_changeR.value, m_changeG.value, m_changeB.value, m_changeA == null ? 0.5f : m_changeA.value);
		// The text is truncated, not rounded. For example, 0.5 becomes (int)127.5, which is 127.
		m_valueR.text = ((int)(CurrColor.r*255)).ToString();
		m_valueG.text = ((int)(CurrColor.g*255)).ToString();
		m_valueB.text = ((int)(CurrColor.b*255)).ToString();
		if (m_valueA != null)
			m_valueA.text = ((int)(CurrColor.a*255)).ToString();

		m_valueView.color = new Color(CurrColor.r, CurrColor.g, CurrColor.b, 1);
	}
}
}
