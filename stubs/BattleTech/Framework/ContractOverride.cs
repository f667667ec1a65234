// Stand-in for a contract's settings: its ID, kind, difficulty and the factions of its teams.
namespace BattleTech.Framework
{
    public class ContractOverride
    {
        public string ID;
        public ContractTypeValue ContractTypeValue;
        public bool excludedFromProceduralGeneration;
        public int finalDifficulty;
        public TeamOverride targetTeam = new TeamOverride();
        public TeamOverride hostileToAllTeam = new TeamOverride();
        public TeamOverride employerTeam = new TeamOverride();
        public TeamOverride targetsAllyTeam = new TeamOverride();
        public TeamOverride employersAllyTeam = new TeamOverride();
        public TeamOverride neutralToAllTeam = new TeamOverride();
    }
}
