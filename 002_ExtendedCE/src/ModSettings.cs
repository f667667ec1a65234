using System.IO;

namespace Extended_CE
{
    /// <summary>
    /// The Settings object of mod.json. The defaults are the shipped settings, so a start that
    /// falls back to new ModSettings() runs every part of the mod.
    /// </summary>
    public class ModSettings
    {
        // Movement, role and evasion rules
        public bool UsingRunMovementRules = true;
        public bool RoleBonusesMechs = true;
        public bool RoleBonusesVehicles = true;
        public bool UseEvasiveRework = true;
        /// <summary>
        /// Hex size in metres: walk and run distances and the evasion move thresholds are
        /// multiples of it.
        /// </summary>
        public float Movement1Hex = 30f;
        public bool PreferSmoothingRatherThanStrict = false;
        public bool UseHeatMovementRules = true;
        public bool UseHeatMovementRulesAllModes = true;
        public bool UseBulwarkRework = true;
        public bool UseBulwarkReworkAllModes = true;
        public float GravityEffect = 0.2f;

        // To-hit rules
        public float ToHitHeightModifierMinusCap = -1f;
        public float ToHitHeightModifierPlusCap = 1f;
        public bool WeightedToHitRolls = false;
        public bool PlayerHasStreakBreaker = false;

        // Tabletop weapons
        public bool RunningWithCustomBundle = false;
        public bool TabletopRulesLoyalMode = false;
        public bool TabletopWeapons = true;
        public bool TTWeaponsStrictNotBalanced = false;
        public bool TTWpnRangeLBXClusterModifier = true;
        /// <summary>
        /// Metres per tabletop range point (one hex).
        /// </summary>
        public float TTWpnRangeMetresPerPoint = 30f;
        /// <summary>
        /// Metres inside minimum range per point of penalty; a divisor, so never 0.
        /// </summary>
        public float TTMinimumRangeMetresPerMinus = 30f;
        /// <summary>
        /// Gunnery levels at which SRM, LRM and rapid-fire cluster bonuses each grow by their
        /// step size, in percent.
        /// </summary>
        public int[] TTSRMBonusSteps = { 5, 7, 9 };
        public int[] TTLRMBonusSteps = { 5, 7, 9 };
        public int[] TTRFBonusSteps = { 5, 7, 9 };
        public float TTSRMStepSize = 5f;
        public float TTLRMStepSize = 5f;
        public float TTRFStepSize = 5f;

        // Tabletop components and critical hits
        public bool TabletopComponents = true;
        public bool TabletopComponentsAllModes = true;
        public float CTSlotCritChance = 0.3f;
        public float ActuatorMovementLoss = 30f;
        public float ActuatorMeleeAccLoss = 1f;
        public float ActuatorMeleeDmgLoss = -10f;
        public float MotiveCritMovementLoss = 30f;
        public int EngineShieldingCritHeat = 5;
        public int EngineCritsToKill = 3;
        public int ExternalHeatPerActivationCap = 15;
        /// <summary>
        /// Engine cooling of double heat sink chassis; 40 leaves their heat sinks unchanged.
        /// </summary>
        public int DHSEngineCooling = 40;

        // Tabletop armour
        public bool TabletopArmorRulesAllModes = true;
        public bool TabletopArmorRulesSimulation = true;

        // Campaign
        public bool CombatSavesDontWorkEnableAnyway = false;
        public bool XPCap = true;
        public int XPMax = 60000;
        public float MinXPMultiplier = 0.1f;
        /// <summary>
        /// Total XP caps by contract difficulty 1 to 10 (one entry each).
        /// </summary>
        public int[] XPDifficultyCaps = { 2000, 4000, 6000, 9000, 12000, 16000, 20000, 25000, 30000, 40000 };

        /// <summary>
        /// The part's folder, set by Core.Init; by default the folder of this DLL.
        /// </summary>
        public string modDirectory = Path.GetDirectoryName(typeof(ModSettings).Assembly.Location);
    }
}
