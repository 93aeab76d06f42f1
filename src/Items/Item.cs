using System;
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.World.Rules;
using UnityEngine;

namespace MMO.Client.Unity
{
    /// <summary>
    /// An object of the battle as the battle server describes it: an id and named properties.
    /// </summary>
    public class Item
    {
        readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public event Action<Item, string, object> PropertyChanged;
        public event Action<Item> SetProperty;
        public event Action<Item> OnDestroy;

        public Item(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
        public object UserData { get; set; }

        public string Name { get { return GetProperty<string>(ItemPropertiesName.Name); } }
        public int Team { get { return GetProperty<int>(CTF.Property_ItemTeam); } }
        public EItemStates State { get { return GetProperty<EItemStates>(ItemPropertiesName.State); } }
        public bool IsServerAiUser { get { return GetProperty<bool>(ItemPropertiesName.ServerAi); } }

        protected T GetProperty<T>(string name)
        {
            object value;
            if (m_properties.TryGetValue(name, out value))
                return (T)value;
            return default(T);
        }

        /// <summary>
        /// One update from the server: PropertyChanged for each property, then SetProperty once.
        /// </summary>
        public void ReceiveProperties(Dictionary<string, object> properties)
        {
            foreach (var property in properties)
            {
                m_properties[property.Key] = property.Value;
                if (PropertyChanged != null)
                    PropertyChanged(this, property.Key, property.Value);
            }
            if (SetProperty != null)
                SetProperty(this);
        }

        public void ReceiveDestroy()
        {
            if (OnDestroy != null)
                OnDestroy(this);
        }
    }
}

namespace MMO.Client.Unity.Items
{
    /// <summary>
    /// A player's mech in the battle.
    /// </summary>
    public class AvatarItem : Item
    {
        public AvatarItem(int id) : base(id)
        {
        }

        public int KillsStats { get { return GetProperty<int>(CTF.Property_ItemKills); } }
        public int DeathStats { get { return GetProperty<int>(CTF.Property_ItemDeads); } }
        public int Xp { get { return GetProperty<int>(ItemPropertiesName.Xp); } }
        public int VehicleId { get { return GetProperty<int>(ItemPropertiesName.Vehicle); } }
        public int Hp { get { return GetProperty<int>(ItemPropertiesName.Hp); } }
    }

    /// <summary>
    /// What the client keeps with an item: its view in the scene.
    /// </summary>
    public class ItemUserData
    {
        public Transform m_unityObject;
    }
}
