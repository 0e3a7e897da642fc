/*
 * Editor-created asset that holds two sprites, one for the unavailable state and one for the
 * available state, exposed read-only.
 */
using UnityEngine;

namespace DORNEMEX.UpgradeData
{
    [CreateAssetMenu(fileName = "New Upgrade Refs.asset", menuName = "DORNEMEX/Upgrade Info Refs")]
    public class UpgradeRefs : ScriptableObject
    {
        [SerializeField] private Sprite _unavailableImage;
        [SerializeField] private Sprite _availableImage;

        public Sprite unavailableImage { get { return _unavailableImage; } }
        public Sprite availableImage { get { return _availableImage; } }
    }
}
