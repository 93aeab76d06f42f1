/*
 * When the local player is dead, this lets them cycle the 3D camera through living teammates.
 * Start and both button handlers rebuild the teammate list first. They then write the chosen
 * transform into the camera's m_groupPlayer. m_currentPlayerNum is the only state kept between
 * calls. It is a plain index, not tied to a particular avatar, so after a refresh it can point at
 * a different teammate. Nothing happens when the player has no group.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Common;
using MMO.Common.NetData;
using Reseption;
using UnityEngine;
using Avatar = MMO.Client.Unity.Items.AvatarItem;
using Item = MMO.Client.Unity.Item;

public class GroupDeathUI : MonoBehaviour
{
    private List<Transform> m_avatars = new List<Transform>();
    private int m_currentPlayerNum = 0;

    void Start()
    {
        if(RcClient.Instance.Rc.Group == null)
            return;
        
        // Start points the camera at the first teammate. The index is still 0, so the next press
        // moves on to the second one.
        RefreshAvatars();
        if (m_avatars.Count > 0)
        {
            Game.Instance.Rules.LocalPlayer.Camera3d.m_groupPlayer = m_avatars.First();
        }
    }

    public void OnNextPlayer_Click()
    {
        if(RcClient.Instance.Rc.Group == null)
            return;
        
        RefreshAvatars();

        if (m_avatars.Count <= 0)
            return;

        // The index wraps forward. With 3 teammates, index 2 becomes 3, which is 3 or more, so it
        // resets to 0.
        m_currentPlayerNum++;
        if (m_currentPlayerNum >= m_avatars.Count)
            m_currentPlayerNum = 0;

        // An entry can be null when a teammate has no linked scene object (see RefreshAvatars), so
        // the camera is left unchanged in that case.
        if (m_avatars[m_currentPlayerNum] != null)
        {
            Game.Instance.Rules.LocalPlayer.Camera3d.m_groupPlayer = m_avatars[m_currentPlayerNum];
        }
    }

    public void OnPrevPlayer_Click()
    {
        if(RcClient.Instance.Rc.Group == null)
            return;
        
        RefreshAvatars();
        
        if (m_avatars.Count <= 0)
            return;

        // The index wraps backward. With 3 teammates, index 0 becomes -1 and then 2.
        m_currentPlayerNum--;
        if (m_currentPlayerNum < 0)
            m_currentPlayerNum = m_avatars.Count - 1;

        if (m_avatars[m_currentPlayerNum] != null)
        {
            Game.Instance.Rules.LocalPlayer.Camera3d.m_groupPlayer = m_avatars[m_currentPlayerNum];
        }
    }

    /// <summary>
    /// The list is rebuilt from all network avatar items. It keeps those on the local player's
    /// team, excluding the local player, whose state is Alive. Each one is mapped to the Transform
    /// held in its ItemUserData, or to null when that data is missing.
    /// </summary>
    void RefreshAvatars()
    {
        m_avatars = Game.Instance.NetGame.Items[EItemType.Avatar]
                        .Where(it =>
                        {
                            var avatarItem = it.Value as Avatar;
                            return avatarItem != null &&
                                   avatarItem.Team == Game.Instance.Rules.LocalPlayer.Item.Team &&
                                   avatarItem.Id != Game.Instance.Rules.LocalPlayer.Item.Id &&
                                   avatarItem.State == EItemStates.Alive;
                        })
                        .Select(obj =>
                        {
                            var avatarItem = obj.Value as Avatar;
                            if (avatarItem != null)
                            {
                                var userData = avatarItem.UserData as ItemUserData;
                                if (userData != null)
                                {
                                    return userData.m_unityObject;
                                }
                            }
                            return null;
                        })
                        .ToList();
    }
}
