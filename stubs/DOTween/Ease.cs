// Stand-in for DOTween's Ease and its ease curves: the values that the game names, with their standard equations.
namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InQuad, OutQuad
    }

    internal static class EaseCurves
    {
        /// <summary>The eased position for a linear position p (0 to 1); Unset eases as OutQuad, DOTween's default.</summary>
        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InQuad: return p * p;
                default: return 1f - (1f - p) * (1f - p);
            }
        }
    }
}
