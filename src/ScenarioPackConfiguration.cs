/*
 * Describes one scenario pack: its id, asset bundle path, order, icon, name, set, sponsorship flag
 * and scenario paths.
 */
using DORNEMEX;
using System.Collections.Generic;
using UnityEngine;

public struct ScenarioPackConfiguration
{
    public ScenarioPackId id;
    public string asset_bundle_path;
    public int display_order;
    public Sprite icon;
    public string pack_name;
    public ScenarioSet set;
    public bool is_sponsored;
    public List<string> scenario_paths;
}
