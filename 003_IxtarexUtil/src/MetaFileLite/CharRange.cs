using System;

namespace Ixtarex.Util.MetaFileLite
{
    // A class to represent a range of characters
    public partial struct CharRange : IComparable<char>, IComparable<CharRange>
    {
        // private variables to remember the lower and upper bound
        private char _c1;
        private char _c2;

        // Constructor for a single character
        public CharRange(char c)
        {
            this._c1 = c;
            this._c2 = c;
        }

        // Constructor with members
        public CharRange(char c1, char c2)
        {
            // Equal bounds give a one-character range; only this constructor checks the order, and
            // the setters below accept any value.
            if (c1 > c2)
                throw new Exception("CharRange.CharRange() called with an invalid range!");

            this._c1 = c1;
            this._c2 = c2;
        }

        // c1 is the lower bound
        public char c1 { set { this._c1 = value; } }
        
        // c2 is the upper bound
        public char c2 { set { this._c2 = value; } }

        // 0 when c lies in the range, 1 when the range lies above c, -1 when below
        public int CompareTo(char c)
        {
            if (c < this._c1)
                return 1;
            if (c > this._c2)
                return -1;
            return 0;
        }

        // Orders by lower bound, then by upper bound
        public int CompareTo(CharRange other)
        {
            if (this._c1 != other._c1)
                return this._c1.CompareTo(other._c1);
            return this._c2.CompareTo(other._c2);
        }
    }
}
