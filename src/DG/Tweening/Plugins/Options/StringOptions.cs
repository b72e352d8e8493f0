/*
 * Options struct with public settings for rich text, scramble mode and scramble characters, plus
 * two internal stripped-length counters.
 */
namespace DG.Tweening.Plugins.Options
{
    public struct StringOptions
    {
        public bool richTextEnabled;
        public ScrambleMode scrambleMode;
        public char[] scrambledChars;

        internal int startValueStrippedLength;
        internal int changeValueStrippedLength;
    }
}
