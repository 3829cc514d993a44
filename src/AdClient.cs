/// <summary>
/// Contract for an ad provider backend: setup, showing a placement for a group with a completion
/// callback, readiness and pause forwarding.
/// </summary>
public abstract class AdClient
{
    public abstract void Initialize();
    public abstract void Show(AdManager.Placement placement, AdManager.Group group, AdManager.OnComplete callback);
    public abstract bool IsReady(AdManager.Placement placement, AdManager.Group group);
    public abstract bool IsShowing();
    public abstract void OnApplicationPause(bool isPaused);
    public abstract string GetID();
}
