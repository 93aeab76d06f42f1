using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Makes the mechs' views from the scene's prefabs, one prefab per vehicle id.
    /// </summary>
    public class Factory : MonoBehaviour
    {
        public TankView[] m_tanks;

        public static Factory Instance { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public TankView InstanceTankView(int id, Transform parent)
        {
            return Instantiate(m_tanks[id], parent);
        }
    }

    /// <summary>
    /// A mech's view.
    /// </summary>
    public class TankView : MonoBehaviour
    {
        public Transform m_particles;

        public void EnableParticles(bool enable)
        {
            m_particles.gameObject.SetActive(enable);
        }
    }
}
