// Stand-in for the game's destructible building.
using System.Collections.Generic;
using UnityEngine;

namespace BattleTech
{
    public class Building : ICombatant
    {
        public string GUID { get; set; }
        public string uid { get; set; }
        public StatCollection StatCollection { get; } = new StatCollection();
        public UnitType UnitType { get { return UnitType.UNDEFINED; } }
        public Vector3 CurrentPosition { get; set; }
        public Vector3 CurrentRotation { get; set; }
        public Vector3 TargetPosition { get { return CurrentPosition; } }
        public bool IsDead { get; set; }
        public bool IsFlaggedForDeath { get; set; }
        public bool IsProne { get { return false; } }
        public bool IsShutDown { get { return false; } }

        public List<int> GetPossibleHitLocations(AbstractActor attacker) { return new List<int>(); }

        public float ArmorForLocation(int loc) { return 0f; }

        public float StructureForLocation(int loc) { return 0f; }
    }
}
