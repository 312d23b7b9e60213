// A plain stand-in for the Unity engine: the UI components that the scripts call. Nothing is drawn;
// the start program prints what they show.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        private float fill = 1;

        public float fillAmount
        {
            get => fill;
            set => fill = Mathf.Clamp01(value);
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public static Button selected { get; internal set; }
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void Select()
        {
            selected = this;
        }

        /// <summary>
        /// Runs the action wired to the button, when it is active and interactable.
        /// </summary>
        public void Submit()
        {
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }

        public class ButtonClickedEvent
        {
            private Action listeners;

            public void AddListener(Action call)
            {
                listeners += call;
            }

            public void Invoke()
            {
                listeners?.Invoke();
            }
        }
    }
}
