/*
 * Describes a scenario pack by its id: display order, icon, name, set and sponsor flag, plus
 * indexed access to its scenarios and unlocking of them.
 */
using UnityEngine;

public interface IScenarioPack : IIdResourceType<ScenarioPackId>
{
    int displayOrder { get; }
    Sprite packIcon { get; }
    string packName { get; }
    ScenarioSet scenarioSet { get; }
    bool isSponsored { get; }

    int GetNumberOfScenarios();
    DORNEMEXScenario GetScenario(int idx);
    void UnlockScenario(int idx);
    bool IsScenarioUnlocked(int idx);
}
