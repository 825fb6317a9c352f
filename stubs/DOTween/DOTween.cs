// Stand-in for the DOTween tweening library (DG.Tweening): the game only imports the namespace.
namespace DG.Tweening
{
    /// <summary>Only so that the game's import of this namespace compiles.</summary>
    internal static class Placeholder
    {
    }
}
