namespace GameState
{
    /// <summary>
    /// Anything that starts locked and is unlocked by progress or purchase.
    /// </summary>
    public interface IUnlockable
    {
        string ID { get; }
        bool Locked { get; }
        void Unlock();
    }
}
