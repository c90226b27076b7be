/*
 * Each frame copies the font size that the reference Text used for best fit into the target Text.
 * The value is divided by the root Canvas scale factor and rounded up. The target defaults to this
 * object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelraVel.Common.Runtime.Gui.Utils
{
    [RequireComponent(typeof(Text))]
    public class MatchFontSize : MonoBehaviour
    {
        [SerializeField] private Text _referenceText;

        [SerializeField] private Text _targetText;

        private void Reset()
        {
            this.OnValidate();
        }

        //Called when an editor variable changed
        private void OnValidate()
        {
            if (_targetText != null)
            {
                return;
            }

            //Try to fetch
            _targetText = GetComponent<Text>();
        }

        private void Start()
        {
            if (_referenceText == null)
            {
                // Without a reference, Update also does nothing.
                return;
            }

            this.OnValidate();
        }

        private void Update()
        {
            if (_referenceText == null)
            {
                return;
            }

            Canvas canvas = transform.root.GetComponent<Canvas>();
            // For example, a best-fit size of 31 at scale 2 gives 15.5, which rounds up to 16.
            _targetText.fontSize =
                Mathf.CeilToInt(_referenceText.cachedTextGenerator.fontSizeUsedForBestFit / canvas.scaleFactor);
        }
    }
}
