namespace DORNEMEX.Game
{
    public class RelationshipPacket
    {
        // The data we want to pass through
        public PersonaId personaId;
        public int relationshipScore;

        /// <summary>
        /// The anger_score argument is stored as relationshipScore.
        /// </summary>
        public RelationshipPacket(PersonaId persona_id, int anger_score)
        {
            personaId = persona_id;
            relationshipScore = anger_score;
        }
    }
}
