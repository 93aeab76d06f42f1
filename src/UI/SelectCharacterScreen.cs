using UnityEngine;

namespace UI
{
    /// <summary>
    /// The mech selection screen: the previewed mech, the customise panel and the buy-golds dialog.
    /// </summary>
    public class SelectCharacterScreen : MonoBehaviour
    {
        public Transform m_previewPivot;
        public Transform m_customizePanel;
        public Transform m_buyGoldsDlg;

        LevelObjects.TankView m_preview;

        public int SelectedVehicle { get; private set; }

        void Awake()
        {
            SelectedVehicle = Core.LocalStorage.Instance.m_selectedMech;
        }

        public void ChangePreviewTank(int id)
        {
            SelectedVehicle = id;
            if (m_preview != null)
                Destroy(m_preview.gameObject);
            m_preview = LevelObjects.Factory.Instance.InstanceTankView(id, m_previewPivot);
        }

        public void OnPressBack()
        {
            m_customizePanel.gameObject.SetActive(false);
        }

        public void OnPressShowBuyGoldsDlg()
        {
            m_buyGoldsDlg.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The panel for changing the player's name.
    /// </summary>
    public class ChangeNameDlg : MonoBehaviour
    {
    }
}
