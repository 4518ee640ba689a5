using UnityEngine;

namespace RenleRix.Armageddon {
    /// <summary>
    /// On player entry, starts the flames on the scene's PlayerAnimSpeed, which Awake finds once,
    /// and sets its minRange and maxRange to this trigger's values; if no PlayerAnimSpeed exists it
    /// does nothing.
    /// </summary>
    public class TriggerChangeCarFlames : MonoBehaviour
    {
        public float MinRange = 10f;
        public float MaxRange = 30f;

        private PlayerAnimSpeed animSpeed;

        void Awake()
        {
            animSpeed = FindObjectOfType<PlayerAnimSpeed>();
        }

        void OnTriggerEnter(Collider other)
        {
            if(other.tag == "Player")
            {
                if(animSpeed)
                {
                    animSpeed.PlayFlames();
                    animSpeed.minRange = MinRange;
                    animSpeed.maxRange = MaxRange;
                }
            }
        }
    }
}
