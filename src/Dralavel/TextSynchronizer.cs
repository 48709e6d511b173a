/*
 * Forwards text set from elsewhere to the TextParts on the same object. That component is found
 * once in Awake, so SyncText needs Awake to have run.
 */
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(TextParts))]
    public class TextSynchronizer : MonoBehaviour
    {
        private TextParts syncText;

        private void Awake()
        {
            syncText = GetComponent<TextParts>();
        }

        public void SyncText(string text)
        {
            syncText.UpdateText(text);
        }
    }
}
