using System;
using System.Collections.Generic;

namespace BEXTimeline
{
    /// <summary>
    /// The named units and their rules, read from UnitSettings.json in the part's folder. Dates are
    /// timeline keys: the latest key not after the campaign's date applies.
    /// </summary>
    public class UnitSettings
    {
        /// <summary>
        /// Unit name to its rule names: "Assault", "Heavy", "Medium", "Light" or "LightOnly".
        /// </summary>
        public Dictionary<string, List<string>> UnitSpecialRules = new Dictionary<string, List<string>>();
        /// <summary>
        /// Contract difficulties at which units of each rule may be picked.
        /// </summary>
        public int MinAssaultDifficulty;
        public int MinHeavyDifficulty;
        public int MaxMediumDifficulty;
        public int MaxLightDifficulty;
        public int MaxLightOnlyDifficulty;
        /// <summary>
        /// Star system ID to date to faction to that faction's units there; the second map's units
        /// are never drawn from neighbouring systems.
        /// </summary>
        public Dictionary<string, Dictionary<DateTime, Dictionary<string, List<string>>>> UnitsOnPlanets = new Dictionary<string, Dictionary<DateTime, Dictionary<string, List<string>>>>();
        public Dictionary<string, Dictionary<DateTime, Dictionary<string, List<string>>>> UnitsOnlyOnThisPlanet = new Dictionary<string, Dictionary<DateTime, Dictionary<string, List<string>>>>();
        /// <summary>
        /// Faction to date to the mercenary units in its service.
        /// </summary>
        public Dictionary<string, Dictionary<DateTime, List<string>>> MercenariesAllegiance = new Dictionary<string, Dictionary<DateTime, List<string>>>();
        /// <summary>
        /// Contract IDs: left as they are; whose target is mercenaries; whose employer becomes a
        /// unit; with the Dragoons as employer always, or at WDragoonsChance.
        /// </summary>
        public List<string> MissionsToNotUseUnits = new List<string>();
        public List<string> MissionsTargetIsMercs = new List<string>();
        public List<string> MissionsToUseUnitsForEmployer = new List<string>();
        public List<string> MissionsWDragoons = new List<string>();
        public List<string> MissionsWDragoonsLowChance = new List<string>();
        public float WDragoonsChance;
        /// <summary>
        /// Logs every team a contract changes.
        /// </summary>
        public bool UnitLogging;
    }
}
