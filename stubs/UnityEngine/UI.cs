// Stand-in for the Unity engine's UI controls (UnityEngine.UI) and UnityEvent
// (UnityEngine.Events), which can't be had here. Nothing is drawn; a control's setter fires its
// change event only when the value changes, as Unity's controls do.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0> {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0) => listeners.ForEach(call => call(arg0));
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    /// <summary>
    /// What the controls below share: a value and its change event.
    /// </summary>
    public abstract class ValueControl<T> : Behaviour {
        T current;
        public readonly UnityEvent<T> onValueChanged = new UnityEvent<T>();

        protected T Value {
            get => current;
            set {
                if (EqualityComparer<T>.Default.Equals(current, value)) {
                    return;
                }
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : ValueControl<float> {
        public float value {
            get => Value;
            set => Value = value;
        }
    }

    public class Toggle : ValueControl<bool> {
        public bool isOn {
            get => Value;
            set => Value = value;
        }
    }

    public class Dropdown : ValueControl<int> {
        public int value {
            get => Value;
            set => Value = value;
        }
    }

    public class InputField : ValueControl<string> {
        public string text {
            get => Value;
            set => Value = value;
        }
    }
}
