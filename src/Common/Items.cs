namespace MMO.Common
{
    public enum EItemType
    {
        Avatar,
    }

    public enum EItemStates
    {
        Alive,
        Dead,
    }

    /// <summary>
    /// Names of the item properties the battle server sends.
    /// </summary>
    public static class ItemPropertiesName
    {
        public const string Name = "Name";
        public const string Xp = "Xp";
        public const string ServerAi = "ServerAi";
        public const string State = "State";
        public const string Vehicle = "Vehicle";
        public const string Hp = "Hp";
    }
}

namespace MMO.Common.World.Rules
{
    /// <summary>
    /// Item properties of the team battle rules.
    /// </summary>
    public static class CTF
    {
        public const string Property_ItemKills = "Kills";
        public const string Property_ItemDeads = "Deads";
        public const string Property_ItemTeam = "Team";
    }
}
