// Stand-in for the running campaign: its date, system, map, data and constants; preparing a contract gives its teams the factions' names.
using System;
using System.Runtime.CompilerServices;
using BattleTech.Data;

namespace BattleTech
{
    public class SimGameState
    {
        public DateTime CurrentDate;
        public StarSystem CurSystem;
        public Starmap Starmap;
        public DataManager DataManager = new DataManager();

        /// <summary>
        /// Only copies the factions' names onto the six teams and ignores system; the game prepares
        /// far more of the contract.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrepContract(Contract contract, FactionValue employer, FactionValue employersAlly, FactionValue target, FactionValue targetsAlly, FactionValue NeutralToAll, FactionValue HostileToAll, StarSystem system)
        {
            contract.Override.employerTeam.faction = employer.Name;
            contract.Override.employersAllyTeam.faction = employersAlly.Name;
            contract.Override.targetTeam.faction = target.Name;
            contract.Override.targetsAllyTeam.faction = targetsAlly.Name;
            contract.Override.neutralToAllTeam.faction = NeutralToAll.Name;
            contract.Override.hostileToAllTeam.faction = HostileToAll.Name;
        }

        public SimGameConstants Constants = new SimGameConstants();
    }
}
