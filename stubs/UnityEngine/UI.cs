// Stand-in for Unity's UI: Canvas, CanvasGroup, CanvasRenderer and UnityEngine.UI's graphics and controls.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>The colour a Graphic is drawn with on top of its own; CrossFadeAlpha fades its alpha.</summary>
    public sealed class CanvasRenderer : Component
    {
        private Color _color = Color.white;

        public Color GetColor() => _color;
        public float GetAlpha() => _color.a;

        public void SetAlpha(float alpha)
        {
            _color.a = alpha;
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
    }

    public interface ICanvasElement
    {
        Transform transform { get; }
    }

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        private Coroutine _fade;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        /// <summary>Fades the canvas renderer's alpha over the duration (at once when 0 or inactive).</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Engine.StopCoroutine(_fade);
            _fade = null;
            float from = canvasRenderer.GetAlpha();
            if (duration <= 0 || !gameObject.activeInHierarchy)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }

            _fade = StartCoroutine(Fade(from, alpha, duration, ignoreTimeScale));
        }

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0; elapsed < duration;)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                yield return null;
            }

            canvasRenderer.SetAlpha(to);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1;

        protected Image()
        {
        }

        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        protected RawImage()
        {
        }

        public Texture texture { get; set; }
    }

    public class TextGenerator
    {
        private readonly Text _text;

        internal TextGenerator(Text text)
        {
            _text = text;
        }

        /// <summary>Plain stand-in: the text's own font size.</summary>
        public int fontSizeUsedForBestFit => _text.fontSize;
    }

    public class Text : MaskableGraphic
    {
        protected Text()
        {
        }

        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public TextGenerator cachedTextGenerator => new TextGenerator(this);
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;

        protected Selectable()
        {
        }

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get => m_Transition; set => m_Transition = value; }

        /// <summary>Interactable, and so is every enabled parent CanvasGroup up to one that ignores its parents.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }

            // The walk always reaches the root: this CanvasGroup has no ignoreParentGroups, which
            // in Unity ends the walk at that group.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup[] groups = t.GetComponents<CanvasGroup>().Where(g => g.enabled).ToArray();
                if (groups.Any(g => !g.interactable))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Empty, and the class does not declare IPointerDownHandler, so event dispatch never calls
        /// it; Unity's Selectable handles pointer down by selecting the object and showing the
        /// pressed state.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button()
        {
        }

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        protected Toggle()
        {
        }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null)
                {
                    m_Group.UnregisterToggle(this);
                }

                m_Group = value;
                if (value != null)
                {
                    value.RegisterToggle(this);
                    if (m_IsOn && IsActive())
                    {
                        value.NotifyToggleOn(this);
                    }
                }
            }
        }

        /// <summary>onValueChanged only on a change; the last one on in a group without switch-off stays on.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value || (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.isActiveAndEnabled && IsActive() &&
                                        !m_Group.AnyTogglesOn(this)))
                {
                    return;
                }

                m_IsOn = value;
                if (value && m_Group != null && IsActive())
                {
                    m_Group.NotifyToggleOn(this);
                }

                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Only registers; with no OnDisable here, a disabled toggle stays in its group and is
        /// still switched off by it, while Unity's Toggle leaves its group when disabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
            }
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> _toggles = new List<Toggle>();

        protected ToggleGroup()
        {
        }

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        internal bool AnyTogglesOn(Toggle except) => _toggles.Any(t => t != except && t.isOn);
    }

    /// <summary>Width controlling height: the height follows the width at the ratio (width over height).</summary>
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight
        }

        [SerializeField] private AspectMode m_AspectMode;
        [SerializeField] private float m_AspectRatio = 1;

        protected AspectRatioFitter()
        {
        }

        public AspectMode aspectMode
        {
            get => m_AspectMode;
            set
            {
                m_AspectMode = value;
                Fit();
            }
        }

        public float aspectRatio
        {
            get => m_AspectRatio;
            set
            {
                m_AspectRatio = value;
                Fit();
            }
        }

        protected override void OnEnable() => Fit();

        /// <summary>
        /// Runs only on enable and when the mode or ratio is set; Unity's fitter also refits on
        /// OnRectTransformDimensionsChange, so here a later width change leaves the height as it
        /// was.
        /// </summary>
        private void Fit()
        {
            if (transform is RectTransform rt && m_AspectMode == AspectMode.WidthControlsHeight && m_AspectRatio > 0)
            {
                rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.x / m_AspectRatio);
            }
        }
    }
}
