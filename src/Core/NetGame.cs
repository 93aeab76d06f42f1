using System;
using System.Collections.Generic;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Common;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The battle's items by type and id, as the battle server sends them.
    /// </summary>
    public class NetGame
    {
        public NetGame()
        {
            Items = new Dictionary<EItemType, Dictionary<int, Item>>();
            foreach (EItemType type in Enum.GetValues(typeof(EItemType)))
                Items[type] = new Dictionary<int, Item>();
        }

        public Dictionary<EItemType, Dictionary<int, Item>> Items { get; private set; }

        /// <summary>
        /// An item arrives; an avatar gets its mech's view.
        /// </summary>
        public void ReceiveItem(EItemType type, int id, Dictionary<string, object> properties)
        {
            Item item = type == EItemType.Avatar ? new AvatarItem(id) : new Item(id);
            item.ReceiveProperties(properties);
            Items[type][id] = item;

            var avatar = item as AvatarItem;
            if (avatar != null)
            {
                var view = LevelObjects.Factory.Instance.InstanceTankView(avatar.VehicleId, null);
                item.UserData = new ItemUserData { m_unityObject = view.transform };
            }
        }

        public void ReceiveProperties(EItemType type, int id, Dictionary<string, object> properties)
        {
            Items[type][id].ReceiveProperties(properties);
        }

        /// <summary>
        /// An item leaves: its OnDestroy is raised and its view goes.
        /// </summary>
        public void ReceiveRemoveItem(EItemType type, int id)
        {
            Item item = Items[type][id];
            Items[type].Remove(id);
            item.ReceiveDestroy();

            var userData = item.UserData as ItemUserData;
            if (userData != null)
                UnityEngine.Object.Destroy(userData.m_unityObject.gameObject);
        }
    }
}
