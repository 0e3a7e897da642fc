/*
 * Describes a scenario pack by its id: display order, name, icon, sponsor flag and scenario paths.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IScenarioPackInfo : IIdResourceType<ScenarioPackId>
{
    int displayOrder { get; }
    string packName { get; }
    Sprite icon { get; }
    bool isSponsored { get; }
    List<string> scenarioPaths { get; }
}
