// Stand-in for the game's mounted jump jet.
namespace BattleTech
{
    public class Jumpjet : MechComponent
    {
        public Jumpjet(AbstractActor parent, CombatGameState combat, BaseComponentRef componentRef, string uid)
            : base(parent, combat, componentRef, uid) { }
    }
}
