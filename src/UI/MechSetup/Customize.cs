/*
 * Mech customization panel. It holds two color pickers, steps the preview through mechs that are
 * shown in game with wraparound, and on save stores the choice for VIP players. Non-VIP players
 * are sent to the gold purchase dialog instead.
 */
using Reseption;
using UnityEngine;

namespace UI.MechSetup
{
    public class Customize : MonoBehaviour
    {
        public ChangeColor m_primaryColor = null;
        public ChangeColor m_secondaryColor = null;
        public SelectCharacterScreen m_owner;

        int m_startVehicelId = 0;

        public void OnEnable()
        {
            m_startVehicelId = m_owner.SelectedVehicle;
        }

        public void OnPressNextMech(int add = 0)
        {
            // Moves forward past mechs with show_in_game 0, wrapping past the end to the start; if
            // none are visible the recursion never ends.
            int nextId = m_owner.SelectedVehicle + 1 + add;
            // Wrapping uses the factory's tank count while visibility comes from StaticDb's
            // vehicle table, so both are indexed the same way. Example with 5 tanks and 4
            // selected: next is 5, which wraps to 0. If 0 is hidden, the call repeats with add 1,
            // giving 6, which wraps to 1.
            if (nextId >= LevelObjects.Factory.Instance.m_tanks.Length)
                nextId -= LevelObjects.Factory.Instance.m_tanks.Length;
            
            if (StaticDb.Instance.vehicle[nextId].show_in_game.Value == 0)
            {
                OnPressNextMech(add + 1);
                return;
            }
            m_owner.ChangePreviewTank(nextId);
        }

        public void OnPressPrevMech(int add = 0)
        {
            // Moves back past hidden mechs, wrapping past the start to the end.
            int nextId = m_owner.SelectedVehicle - 1 + add;
            // Example with 5 tanks and 0 selected: previous is -1, which wraps to 4. If 4 is
            // hidden, add becomes -1, giving -2, which wraps to 3.
            if (nextId < 0)
                nextId += LevelObjects.Factory.Instance.m_tanks.Length;
            
            if (StaticDb.Instance.vehicle[nextId].show_in_game.Value == 0)
            {
                OnPressPrevMech(add - 1);
                return;
            }
            m_owner.ChangePreviewTank(nextId);
        }

        public void OnPressSave()
        {
            // Only VIP players save the selection and close the screen. Others are shown the
            // buy-golds dialog, and the selection is not saved.
            if (MMO.Client.Unity.Reseption.Rc.Instance.IsVip)
            {
                Core.LocalStorage.Instance.m_selectedMech = m_owner.SelectedVehicle;
                Core.LocalStorage.Instance.Save();

                m_owner.OnPressBack();
            }
            else
            {
                m_owner.OnPressShowBuyGoldsDlg();
            }
        }
    }
}
