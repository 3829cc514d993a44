using GameState;

namespace ExtensionMethods
{
    public static class IntVector2Extensions
    {
        /// <summary>
        /// The step's letter as level solutions write it: U, D, L or R; an empty string for no step.
        /// </summary>
        public static string ToDirection(this IntVector2 step)
        {
            if (step.X > 0) return "R";
            if (step.X < 0) return "L";
            if (step.Y > 0) return "U";
            if (step.Y < 0) return "D";
            return string.Empty;
        }
    }
}
