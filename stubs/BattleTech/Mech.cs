// Stand-in for the game's mech unit: its def, heat, stability and weapons; a slot lookup finds the component mounted
// in a location's slot, in the order the components are listed; a move earns no evasive pips of its own.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BattleTech
{
    public class Mech : AbstractActor
    {
        public MechDef MechDef { get; set; }
        public float tonnage;
        public int CurrentHeat { get; set; }
        public bool IsOverheated { get; set; }
        public bool IsPastMaxHeat { get; set; }
        public bool IsFlaggedForKnockdown { get; private set; }
        public float MaxStability { get; set; }
        public float MinStability { get { return statCollection.GetValue<float>("MinStability"); } }
        private float _stability { get; set; }
        public Weapon MeleeWeapon { get; set; }
        public Weapon DFAWeapon { get; set; }

        public override UnitType UnitType { get { return UnitType.Mech; } }

        public static string GetAbbreviatedChassisLocation(ChassisLocations location) { return location.ToString(); }

        public void AddExternalHeat(string reason, int amt)
        {
            CurrentHeat += amt;
        }

        public void FlagForKnockdown()
        {
            IsFlaggedForKnockdown = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitStats() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MechComponent GetComponentInSlot(ChassisLocations location, int index)
        {
            int slot = 0;
            foreach (MechComponent component in allComponents)
            {
                if (component.Location != (int)location) continue;
                slot += component.inventorySize;
                if (index < slot) return component;
            }
            return null;
        }

        /// <summary>
        /// Empty in this stub, so no critical hit is ever rolled, unlike the game, which rolls for
        /// critical hits on the location hit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckForCrit(WeaponHitInfo hitInfo, ChassisLocations location, Weapon weapon) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateMinStability(WeaponHitInfo hitInfo) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckForHeatDamage(int stackID, string attackerID) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLocationDestroyed(ChassisLocations location) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivationEnd(string sourceID, int stackItemID)
        {
            base.OnActivationEnd(sourceID, stackItemID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnMoveComplete(string sourceID, int sequenceUID)
        {
            base.OnMoveComplete(sourceID, sequenceUID);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSprintComplete(string sourceID, int sequenceUID) { }

        /// <summary>
        /// Always 0 in this stub, whatever the move, unlike the game, which grants evasive pips for
        /// the distance moved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetEvasivePipsResult(float distMoved, bool isJump, bool isSprint, bool isMelee) { return 0; }
    }
}
