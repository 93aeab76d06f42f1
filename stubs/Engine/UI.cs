// Stand-in for the Unity engine's UI components (UnityEngine.UI): not Unity's code; written from the
// game's scripts. Nothing is drawn: each keeps its state in [SerializeField] fields (so Instantiate
// copies it) behind the properties the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI;

public class Text : MonoBehaviour
{
    [SerializeField] string m_Text = "";
    [SerializeField] Color m_Color = Color.black;

    public string text { get => m_Text; set => m_Text = value ?? ""; }
    public Color color { get => m_Color; set => m_Color = value; }
}

public class Image : MonoBehaviour
{
    [SerializeField] float m_FillAmount = 1.0f;
    [SerializeField] Color m_Color = Color.white;

    public float fillAmount { get => m_FillAmount; set => m_FillAmount = Math.Clamp(value, 0.0f, 1.0f); }
    public Color color { get => m_Color; set => m_Color = value; }
}

public class Slider : MonoBehaviour
{
    [SerializeField] float m_Value;

    public float value { get => m_Value; set => m_Value = Math.Clamp(value, 0.0f, 1.0f); }
}

public class Scrollbar : MonoBehaviour
{
    [SerializeField] float m_Value;

    public float value { get => m_Value; set => m_Value = value; }
}

public class ScrollRect : MonoBehaviour
{
}

public class Dropdown : MonoBehaviour
{
    public class OptionData
    {
        public string text;

        public OptionData()
        {
        }

        public OptionData(string text) => this.text = text;
    }

    [SerializeField] List<OptionData> m_Options = new List<OptionData>();
    [SerializeField] int m_Value;

    public List<OptionData> options { get => m_Options; set => m_Options = value; }

    // Clamped to 0..options.Count - 1 (0 when there are no options).
    public int value { get => m_Value; set => m_Value = Math.Max(0, Math.Min(value, m_Options.Count - 1)); }
}

public class Button : MonoBehaviour
{
    public class ButtonClickedEvent : UnityEvent
    {
    }

    public ButtonClickedEvent onClick = new ButtonClickedEvent();
    [SerializeField] bool m_Interactable = true;

    public bool interactable { get => m_Interactable; set => m_Interactable = value; }
}
