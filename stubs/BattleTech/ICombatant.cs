// Stand-in for the game's attackable things: units and buildings.
using System.Collections.Generic;
using UnityEngine;

namespace BattleTech
{
    public interface ICombatant
    {
        string GUID { get; }
        string uid { get; }
        StatCollection StatCollection { get; }
        UnitType UnitType { get; }
        Vector3 CurrentPosition { get; }
        Vector3 CurrentRotation { get; }
        Vector3 TargetPosition { get; }
        bool IsDead { get; }
        bool IsFlaggedForDeath { get; }
        bool IsProne { get; }
        bool IsShutDown { get; }
        List<int> GetPossibleHitLocations(AbstractActor attacker);
        float ArmorForLocation(int loc);
        float StructureForLocation(int loc);
    }
}
