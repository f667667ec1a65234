// Stand-in for the game's combat: its units, constants, rules and message centre.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BattleTech
{
    public class CombatGameState
    {
        public readonly List<AbstractActor> AllActors = new List<AbstractActor>();
        public CombatGameConstants Constants { get; set; } = new CombatGameConstants();
        public EffectManager EffectManager { get; } = new EffectManager();
        public MessageCenter MessageCenter { get; } = new MessageCenter();
        public AttackDirector AttackDirector { get; } = new AttackDirector();
        public StackManager StackManager { get; } = new StackManager();
        public TurnDirector TurnDirector = new TurnDirector();
        public MissionLighting Lighting;
        public CritChanceRules CritChance { get; } = new CritChanceRules();
        public LineOfFire LOS { get; } = new LineOfFire();
        public ToHit ToHit { get; }
        public Team LocalPlayerTeam { get; set; }

        public CombatGameState()
        {
            ToHit = new ToHit(this);
        }

        public List<Mech> AllMechs { get { return AllActors.OfType<Mech>().ToList(); } }

        public List<ICombatant> GetAllCombatants() { return AllActors.Cast<ICombatant>().ToList(); }

        public AbstractActor FindActorByGUID(string guid) { return AllActors.FirstOrDefault(a => a.GUID == guid); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void _Init() { }
    }
}
