using System;
using MMO.Client.Unity.Items;
using MMO.Common.World.Rules;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The rules of the running battle, as the battle server starts them.
    /// </summary>
    public class GameRules
    {
        /// <summary>
        /// Raised when the local player's team is set or changes.
        /// </summary>
        public event Action onChangeLocalPlayerTeam;

        public GameRules(bool haveEnamyTeam)
        {
            HaveEnamyTeam = haveEnamyTeam;
        }

        public bool HaveEnamyTeam { get; private set; }

        /// <summary>
        /// Null until the server names the local avatar.
        /// </summary>
        public LocalPlayer LocalPlayer { get; private set; }

        public void ReceiveLocalPlayer(AvatarItem item)
        {
            LocalPlayer = new LocalPlayer(item);
            item.PropertyChanged += (changed, name, value) =>
            {
                if (name == CTF.Property_ItemTeam && onChangeLocalPlayerTeam != null)
                    onChangeLocalPlayerTeam();
            };
            if (onChangeLocalPlayerTeam != null)
                onChangeLocalPlayerTeam();
        }
    }

    public class LocalPlayer
    {
        public LocalPlayer(AvatarItem item)
        {
            Item = item;
        }

        public AvatarItem Item { get; private set; }

        /// <summary>
        /// The controller on the battle's main camera.
        /// </summary>
        public Camera3d Camera3d { get { return Camera.main.GetComponent<Camera3d>(); } }

        /// <summary>
        /// The avatar's hp over its vehicle's hardness, 0..1.
        /// </summary>
        public float HpProgress
        {
            get { return (float)Item.Hp / StaticDb.Instance.vehicle[Item.VehicleId].hardness.Value; }
        }
    }

    /// <summary>
    /// The battle camera's controller: it follows the group player while one is set.
    /// </summary>
    public class Camera3d : MonoBehaviour
    {
        public Transform m_groupPlayer;
        public Vector3 m_offset;

        void LateUpdate()
        {
            if (m_groupPlayer != null)
                transform.position = m_groupPlayer.position + m_offset;
        }
    }
}
