/*
 * Editor-created asset that links a team to its member personas, its sponsor id asset and a
 * hot-seat exclusion flag; TeamInfo reads all three through the read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.TeamData
{
    [CreateAssetMenu(fileName = "New Team Refs.asset", menuName = "DORNEMEX/Team Info Refs")]
    public class TeamRefs : ScriptableObject
    {
        [SerializeField]
        List<Persona> _members;

        [SerializeField]
        SponsorIdAsset _sponsor_id;

        [SerializeField]
        bool _dont_use_for_hotseat;

        public SponsorIdAsset sponsorId { get { return this._sponsor_id; } }

        public List<Persona> members { get { return this._members; } }

        public bool dontUseForHotSeat { get { return this._dont_use_for_hotseat; } }
    }
}
