/*
 * Wraps long text: once a line reaches MaximumSingleLineLength characters, the next whitespace
 * starts a new line, and whitespace at the start of a line is skipped.
 */
using System;
using System.Text;

namespace CommonTools
{
    public static class WordWrapper
    {
        /// <summary>
        /// Public and mutable, so changing it affects every later call.
        /// </summary>
        public static int MaximumSingleLineLength = 60;

        public static string AddNewLines(string text)
        {
            // Shorter text is returned unchanged.
            if (text.Length < MaximumSingleLineLength)
            {
                return text;
            }

            int maximumLength = MaximumSingleLineLength;

            var sb = new StringBuilder();
            var lineCount = 0;

            for (var counter = 0; counter < text.Length; counter++)
            {
                // Words are never split, so a line may run past the limit until whitespace comes.
                if (lineCount >= maximumLength && char.IsWhiteSpace(text[counter]))
                {
                    sb.Append(Environment.NewLine);
                    lineCount = 0;
                }

                if (lineCount == 0)
                {
                    while (counter < text.Length && char.IsWhiteSpace(text[counter]))
                    {
                        counter++;
                    }
                }

                if (counter < text.Length)
                {
                    sb.Append(text[counter]);
                }
                ++lineCount;
            }
            return sb.ToString();
        }
    }
}
