namespace Utils.ADS
{
    /// <summary>
    /// An ad network that AdsManager shows ads through, lowest priority value first.
    /// </summary>
    public interface IAdNetwork
    {
        string Name { get; }
        int GetPriority();
        void Init();
        bool IsEnable();
        bool IsReady(EPlaceType place);
        bool Show(EPlaceType place);
    }
}
