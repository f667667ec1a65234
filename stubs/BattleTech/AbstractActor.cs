// Stand-in for the game's combat unit: its team, pilot, components, statistics, armour and structure by location,
// position and status flags.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BattleTech
{
    public class AbstractActor : ICombatant
    {
        public static readonly AttackLogger attackLogger = new AttackLogger();

        public string GUID { get; set; }
        public string uid { get; set; }
        public CombatGameState Combat { get; set; }
        public Team team;
        public bool CanFireAfterSprint;
        public Pilot pilot;
        public DesignMaskDef occupiedDesignMask;
        public PilotableActorRepresentation GameRep { get; set; }
        public Pathing Pathing { get; set; }
        public VisibilityCache VisibilityCache { get; } = new VisibilityCache();
        protected StatCollection statCollection = new StatCollection();
        public List<MechComponent> allComponents = new List<MechComponent>();
        public List<MechComponent> miscComponents = new List<MechComponent>();
        public List<Weapon> Weapons = new List<Weapon>();
        public List<AmmunitionBox> ammoBoxes = new List<AmmunitionBox>();
        public readonly Dictionary<int, float> armor = new Dictionary<int, float>();
        public readonly Dictionary<int, float> structure = new Dictionary<int, float>();

        public StatCollection StatCollection { get { return statCollection; } }
        public virtual UnitType UnitType { get { return UnitType.UNDEFINED; } }
        public Vector3 CurrentPosition { get; set; }
        public Vector3 CurrentRotation { get; set; }
        public Vector3 TargetPosition { get { return CurrentPosition; } }
        public int SkillGunnery { get { return pilot.Gunnery; } }
        public int SkillPiloting { get { return pilot.Piloting; } }
        public int EvasivePipsCurrent { get; set; }
        public int GuardLevel { get; set; }
        public bool IsDead { get; set; }
        public bool IsFlaggedForDeath { get; set; }
        public bool IsProne { get; set; }
        public bool IsShutDown { get; set; }
        public bool IsUnsteady { get; set; }
        public bool IsFuryInspired { get; set; }
        public bool HasMovedThisRound { get; set; }
        public bool StoodUpThisRound { get; set; }
        public bool BracedLastRound { get; set; }
        public bool HasECMAbilityInstalled { get; set; }

        public Pilot GetPilot() { return pilot; }

        public List<int> GetPossibleHitLocations(AbstractActor attacker) { return armor.Keys.ToList(); }

        public float ArmorForLocation(int loc) { return armor.TryGetValue(loc, out float value) ? value : 0f; }

        public float StructureForLocation(int loc) { return structure.TryGetValue(loc, out float value) ? value : 0f; }

        public void FlagForDeath(string reason, DeathMethod deathMethod, DamageType damageType, int location, int stackItemID, string attackerID, bool isSilent)
        {
            IsFlaggedForDeath = true;
        }

        public void HandleDeath(string attackerGUID)
        {
            IsDead = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitEffectStats() { }

        /// <summary>
        /// These hooks have empty bodies in this stub, whereas in the game the actor's activation
        /// and movement steps run through them, so they only serve as points to patch or call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnActivationBegin(string sourceID, int stackItemID) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnActivationEnd(string sourceID, int stackItemID) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnMoveComplete(string sourceID, int sequenceUID) { }
    }
}
