/*
 * When any collider enters while the player's cart is in CLASSIC mode, the track is set to drop
 * the cart off its end. This component then removes itself, so the change happens once.
 */
using UnityEngine;
using ZenFulcrum.Track;

namespace RenleRix.WyvernSiege
{
    public class TriggerFinalTrack : MonoBehaviour
    {
        public Track track;
        public TrackCart cart;

        private void OnTriggerEnter(Collider other)
        {
            if (IController<PlayerStarter>.Instance.Player.Cart.CoasterMode == CoasterType.CLASSIC)
            {
                track.outOfTrack = Track.EndOfLineBehavior.FallOffTrack;
                Destroy(this);
            }
        }
    }
}
