/*
 * Reads whitespace-separated tokens from a string in order and converts them to ints, floats or
 * indices. It supports single-step backtracking for optional tokens.
 */
using Utils;

namespace GameLogic
{
    public class StringParser
    {
        private readonly string Content;

        /// <summary>
        /// Position is the start of the next token; PositionLabel is -1 while no backtrack point is
        /// set.
        /// </summary>
        private int Position;
        private int PositionLabel = -1;

        public StringParser(string content)
        {
            Content = content;
        }

        public Index1<TCategoryObject> ReadIndex<TCategoryObject>()
            where TCategoryObject : InfoObject
        {
            int internalIndex = ReadInt();
            return new Index1<TCategoryObject>(internalIndex);
        }

        public int ReadInt()
        {
            string str = ReadString();
            int i = int.Parse(str);
            return i;
        }

        public float ReadFloat()
        {
            string str = ReadString();
            // Parsed with the invariant culture, so "1.5" gives the same result on every locale.
            float i = float.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
            return i;
        }

        /// <summary>
        /// Takes characters up to the next separator, then skips all separators that follow, so
        /// Position lands on a token start or the end. For example, on "ab  12" the first call
        /// returns "ab" and leaves Position on '1'. Separators at the very start are not skipped,
        /// so content beginning with a space yields "" first; at the end the method returns "".
        /// </summary>
        public string ReadString()
        {
            int position = Position;
            for (; position < Content.Length && !EmptyChar(Content[position]); position++)
            {}

            string result = Content.Substring(Position, position - Position);

            for (; position < Content.Length && EmptyChar(Content[position]); position++)
            {}
            
            Position = position;
            return result;
        }

        public void ReadString(string pattern)
        {
            string s = ReadString();
            if (s != pattern)
                throw new System.Exception(string.Format("Pattern mistmatch. Expected '{0}', received '{1}'", pattern, s));
        }

        /// <summary>
        /// On a mismatch the position is restored, so another call can read the same token again.
        /// </summary>
        public bool TryReadString(string pattern)
        {
            SetLabel();
            string s = ReadString();
            if (s == pattern)
                return true;
            BackToLabel();
            return false;
        }

        public bool EndOfFile()
        {
            return Position >= Content.Length;
        }

        private static bool EmptyChar(char c)
        {
            // Any char at or below the space, including tabs and newlines, separates tokens.
            return c <= ' ';
        }

        private void SetLabel()
        {
            PositionLabel = Position;
        }

        /// <summary>
        /// Backtracking goes only one level: the label is cleared after use, and backing up without
        /// a label throws.
        /// </summary>
        private void BackToLabel()
        {
            if (PositionLabel == -1)
                throw new System.Exception();
            Position = PositionLabel;
            PositionLabel = -1;
        }
    }
}
