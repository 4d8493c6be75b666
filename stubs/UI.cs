// Stand-in for the engine's UI and text components: nothing is drawn; each keeps its state, and a
// changed slider or dropdown value calls its listeners, and a dropdown first refreshes its caption.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T arg) { foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            // Unity's Slider clamps a new value to its min and max, 0 to 1 by default, before
            // storing it; this stub stores and reports any value as given.
            set { if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    public class Button : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TMP_Dropdown : UnityEngine.Behaviour
    {
        int current;
        public readonly List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        internal string captionText;

        public int value
        {
            get => current;
            set { if (current == value) return; current = value; RefreshShownValue(); onValueChanged.Invoke(value); }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> labels) => options.AddRange(labels);
        public void RefreshShownValue() => captionText = current < options.Count ? options[current] : "";
    }

    public abstract class TMP_InputValidator : UnityEngine.ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
