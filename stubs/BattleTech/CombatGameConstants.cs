// Stand-in for the game's combat constants, in groups; FromJSON reads the constants' JSON text into them.
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace BattleTech
{
    public class CombatGameConstants
    {
        public struct HeatConstantsDef
        {
            public float OverheatLevel;
            public int MaxHeat;
            public int WalkHeat;
            public int SprintHeat;
            public float JumpHeatUnitSize;
            public int JumpHeatPerUnit;
            public int JumpHeatMin;
            public bool ShutdownCausesInjury;
        }

        public struct VisibilityConstantsDef
        {
            public float BaseSpotterDistance;
            public float BaseSensorDistance;
            public int NumSensorLockImpairedEffects;
        }

        public struct ToHitConstantsDef
        {
            public float ToHitMedium;
            public float ToHitLight;
            public float ToHitElevationLevelHeight;
            public float ToHitShortRange;
            public float ToHitMediumRange;
            public float ToHitLongRange;
            public float ToHitMaximumRange;
            public float ToHitCoverObstructed;
            public float ToHitIndirect;
            public float ToHitShutdownTargetBonusMelee;
            public float ToHitProneTargetBonusMelee;
            public float ToHitSelfSprinted;
            public float ToHitSelfWalkLight;
            public float ToHitSelfWalkMedium;
            public float ToHitSelfWalkHeavy;
            public float ToHitSelfWalkAssault;
            public float ToHitSelfWalkVehicle;
            public float ToHitSelfStoodUp;
            public bool SensorLockStripsEvasivePips;
            public int SensorLockPipsStripped;
            public float[] ToHitMovingTargetDistances;
            public float[] ToHitMovingPipUMs;
            public bool UseMultipleGuardLevels;
            public int[] WeaponsAffectedByEvasive;
            public int[] WeaponTypesGuaranteedEvasiveStrip;
            public float ToHitOffensivePush;
            public StrayShotValidTargets StrayShotValidTargets;
        }

        public struct ResolutionConstantsDef
        {
            public float NormalBlowDamageMultiplier;
            public float GlancingBlowDamageMultiplier;
            public float IneffectiveBlowDamageMultiplier;
            public bool UnsteadyCountersEvasive;
            public float VehicleEvasiveResultMultiplier;
            public bool AllowTotalNegativeModifier;
            public float MinCritChance;
        }

        public struct MoveConstantsDef
        {
            public float[] MoveTable;
        }

        public struct PilotingConstantsDef
        {
            public float LocationDestroyedPermanentStabilityLoss;
        }

        public struct VFXNamesDef
        {
            public string componentDestruction_AmmoExplosion;
        }

        public class CombatUIConstantsDef
        {
            public BaseDescriptionDef MoveDescription = new BaseDescriptionDef();
            public BaseDescriptionDef SprintDescription = new BaseDescriptionDef();
            public BaseDescriptionDef JumpDescription = new BaseDescriptionDef();
            public BaseDescriptionDef MoraleAttackDescription = new BaseDescriptionDef();
            public BaseDescriptionDef DoneDescription = new BaseDescriptionDef();
            public BaseDescriptionDef DoneDescriptionBulwark = new BaseDescriptionDef();
            public BaseDescriptionDef DoneDescriptionNoBrace = new BaseDescriptionDef();
        }

        public HeatConstantsDef Heat { get; set; }
        public VisibilityConstantsDef Visibility { get; set; }
        public ToHitConstantsDef ToHit { get; set; }
        public ResolutionConstantsDef ResolutionConstants { get; set; }
        public MoveConstantsDef MoveConstants { get; set; }
        public PilotingConstantsDef PilotingConstants { get; set; }
        public VFXNamesDef VFXNames { get; set; }
        public CombatUIConstantsDef CombatUIConstants { get; set; } = new CombatUIConstantsDef();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FromJSON(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
