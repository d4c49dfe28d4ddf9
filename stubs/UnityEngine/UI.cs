// A stand-in for Unity's UI (UnityEvent, Button, Slider, Toggle, Image) and TextMeshPro, not the engine: data with working events, nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Stores listeners and calls a copy of the list on Invoke. Unlike Unity, UnityEvent here has
    /// no RemoveListener.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; private set; } = new UnityEvent();
    }

    public class Slider : Selectable
    {
        private float _value;

        public UnityEvent<float> onValueChanged { get; private set; } = new UnityEvent<float>();

        public float value
        {
            get => _value;
            set
            {
                // Always clamps to 0 to 1, unlike Unity, which clamps to the slider's minValue and
                // maxValue.
                float clamped = Math.Clamp(value, 0f, 1f);
                if (clamped == _value) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public void SetValueWithoutNotify(float input) => _value = Math.Clamp(input, 0f, 1f);
    }

    public class Toggle : Selectable
    {
        private bool _isOn;

        public UnityEvent<bool> onValueChanged { get; private set; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (value == _isOn) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => _isOn = value;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        /// <summary>
        /// Not clamped in this stub, unlike Unity, which clamps fillAmount to 0 to 1.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }

        private int _value;

        public List<OptionData> options { get; private set; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; private set; } = new UnityEvent<int>();

        public int value
        {
            get => _value;
            set
            {
                int clamped = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (clamped == _value) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            _value = 0;
        }

        public void AddOptions(List<string> names) => options.AddRange(names.Select(n => new OptionData(n)));
        public void SetValueWithoutNotify(int input) => _value = Math.Clamp(input, 0, Math.Max(0, options.Count - 1));
    }
}
