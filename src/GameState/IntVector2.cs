using System;

namespace GameState
{
    /// <summary>
    /// A grid step or position: X to the right, Y up. Equal when both parts are equal.
    /// </summary>
    [Serializable]
    public class IntVector2
    {
        public int X;
        public int Y;

        public IntVector2()
        {
        }

        public IntVector2(int x, int y)
        {
            X = x;
            Y = y;
        }

        public void Set(int x, int y)
        {
            X = x;
            Y = y;
        }

        public void Set(IntVector2 other)
        {
            Set(other.X, other.Y);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IntVector2;
            return other != null && other.X == X && other.Y == Y;
        }

        public override int GetHashCode()
        {
            return X * 397 ^ Y;
        }
    }
}
