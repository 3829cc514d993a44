/// <summary>
/// A view whose texts come from the locale tables; DoLocalization sets them again in the current language.
/// </summary>
public interface ILocalizable
{
    void DoLocalization();
}
