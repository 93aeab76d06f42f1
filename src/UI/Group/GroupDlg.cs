/*
 * Shows the player's group as a row of slots that fades in while a group exists and hides when it
 * doesn't. It listens for group state changes only while enabled. Each change first starts or
 * cancels the fade, then refreshes every slot from the current member list. The panel starts
 * transparent and non-interactive, and becomes clickable only after the fade completes.
 */
using System.Collections;
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Reseption;
using UnityEngine;

namespace UI.Group
{
    public class GroupDlg : MonoBehaviour
    {
        public GroupSlot[] m_arSlots = null;
        public CanvasGroup m_canvasGroup = null;

        void OnEnable()
        {
            m_canvasGroup.interactable = false;
            m_canvasGroup.alpha = 0.0f;
            // The subscription is paired with the removal in OnDisable, so a disabled dialog gets
            // no updates.
            RcClient.Instance.Rc.OnChangeGroupState += OnChangeGroupState;
            RebuildGroupView();
            var group = RcClient.Instance.Rc.Group;
            if (group != null)
            {
                StartCoroutine(AnimateShow());
            }
        }

        void OnDisable()
        {
            RcClient.Instance.Rc.OnChangeGroupState -= OnChangeGroupState;
        }

        public void OnPressExitGroup()
        {
            Cl2Rc_GroupAction.SendRequest(RcClient.Instance.Rc, EGroupAction.Exit, null);
        }

        void OnChangeGroupState(Rc2Cl_ChangeGroupState state)
        {
            // Commands other than create and delete only refresh the slots.
            EGroupStateCommand command = (EGroupStateCommand) state.m_state;
            switch (command)
            {
                case EGroupStateCommand.CreateGroup:
                {
                    CreateGroup(state);
                    break;
                }
                case EGroupStateCommand.DeleteGroup:
                {
                    DeleteGroup(state);
                    break;
                }
            }
            RebuildGroupView();
        }

        void CreateGroup(Rc2Cl_ChangeGroupState state)
        {
            StartCoroutine(AnimateShow());
        }

        void DeleteGroup(Rc2Cl_ChangeGroupState state)
        {
            // Cancelling the fade stops a running AnimateShow from making the panel visible again
            // after the group is gone.
            StopAllCoroutines();
            m_canvasGroup.interactable = false;
            m_canvasGroup.alpha = 0.0f;
        }

        void RebuildGroupView()
        {
            var group = RcClient.Instance.Rc.Group;
            if (group == null)
            {
                m_canvasGroup.interactable = false;
                m_canvasGroup.alpha = 0.0f;
                return;
            }
            // Slot i shows member i, so m_arSlots needs at least as many entries as Members. A
            // null member shows an empty slot.
            for (int i = 0; i < group.Members.Length; i++)
            {
                if (group.Members[i] == null)
                {
                    m_arSlots[i].SetFree();
                }
                else
                {
                    m_arSlots[i].SetFull(group.Members[i].name, group.Members[i].accountId, group.Members[i].ready);
                }
            }
        }

        IEnumerator AnimateShow()
        {
            // Alpha rises by 0.05 every 0.05 s, so the fade takes about 20 steps, or one second.
            // The 0.99 threshold allows for float rounding, and alpha is then set exactly to 1.
            while (true)
            {
                yield return new WaitForSeconds(0.05f);
                m_canvasGroup.alpha += 0.05f;
                if (m_canvasGroup.alpha >= 0.99f)
                    break;
            }
            m_canvasGroup.interactable = true;
            m_canvasGroup.alpha = 1.0f;
        }
    }
}
