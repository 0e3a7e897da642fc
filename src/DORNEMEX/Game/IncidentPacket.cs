/*
 * Carries a persona identifier together with an AI incident type as one serializable value, both
 * set by the constructor.
 */
using System;
using UnityEngine;

namespace DORNEMEX.Game
{
    [Serializable]
    public class IncidentPacket
    {
        // The data we want to pass through
        public PersonaId personaId;
        public PhysType.AIIncidentType incidentType;

        public IncidentPacket(PersonaId persona_id, PhysType.AIIncidentType incident_type)
        {
            personaId = persona_id;
            incidentType = incident_type;
        }
    }
}
