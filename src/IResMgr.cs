/// <summary>
/// Two parameterless cleanup methods, UnLoadUnUseAsset and ClearFailedMap, both returning void.
/// </summary>
public interface IResMgr
{
    void UnLoadUnUseAsset();

    void ClearFailedMap();
}
