namespace Utils
{
    /// <summary>
    /// In-app purchases: what the account has bought, as the reception server reports it.
    /// </summary>
    public static class IAP
    {
        public static bool IsVipUser()
        {
            return MMO.Client.Unity.Reseption.Rc.Instance.IsVip;
        }
    }
}
