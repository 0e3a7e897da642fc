/*
 * Looks up the persona behind the first selected driver, so the selected-driver list must hold at
 * least one entry.
 */
using DORNEMEX.GameState;


namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
    public static class Common_MachBasicUtil
    {
        public static IPersona GetDefaultDriver()
        {
            PersonaId base_persona_id = GSProxy.gameState.GetSelectedDrivers()[ 0 ].base_persona_id;
            IPersona base_persona = GameDataManager.GetLeagueData().personaList.GetById( base_persona_id );

            return base_persona;
        }
    }
}
