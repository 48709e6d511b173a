/*
 * A window part with a message. Show opens it (activates its object), Show(message) writes the
 * message first, Hide closes it. AlignMessage breaks a long sentence into lines at spaces.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class Dialog : uGUIParts
    {
        [SerializeField]
        protected BaseTextParts messageText;

        [SerializeField]
        private int maxLineLength = 16;

        public override void Show()
        {
            Activate();
        }

        public virtual void Show(string message)
        {
            messageText.UpdateText(message);
            Show();
        }

        public override void Hide()
        {
            Deactivate();
        }

        /// <summary>
        /// Lines hold whole words and at most maxLineLength characters unless one word is longer:
        /// "Score 100 points in a game" becomes "Score 100 points" and "in a game".
        /// </summary>
        protected string AlignMessage(string message)
        {
            var lines = new List<string>();
            var line = string.Empty;

            foreach (var word in message.Split(' '))
            {
                if (line.Length == 0)
                {
                    line = word;
                }
                else if (maxLineLength < line.Length + 1 + word.Length)
                {
                    lines.Add(line);
                    line = word;
                }
                else
                {
                    line = line + " " + word;
                }
            }
            lines.Add(line);

            return string.Join("\n", lines);
        }
    }
}
