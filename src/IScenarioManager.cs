/*
 * Tracks the current scenario pack and scenario index, records completion for each pack and index,
 * prepares scenario launches, and builds the participant list. PrepareToLaunchScenario returns
 * IEnumerator, so it can run over several frames, while the testing variant takes a scenario
 * directly.
 */
using System.Collections;
using System.Collections.Generic;
using NMGIEngineCore;

public interface IScenarioManager
{
    void SetCurrentPack(IScenarioPack pack);
    IScenarioPack GetCurrentPack();

    void SetCurrentScenario(int scenario_idx);
    DORNEMEXScenario GetCurrentScenario();
    int GetCurrentScenarioIdx();

    void SetCurrentScenarioCompleted();
    bool IsCurrentScenarioComplete();
    bool IsScenarioCompleted(ScenarioPackId pack_id, int scenario_idx);
    int GetCompletedScenarioCount(ScenarioPackId pack_id);

    IEnumerator PrepareToLaunchScenario();
    void PrepareToLaunchScenarioForTesting(DORNEMEXScenario s);
    void NotifyReturnedFromScenario();

    List<CarEntry> MakeParticipantList();
}
