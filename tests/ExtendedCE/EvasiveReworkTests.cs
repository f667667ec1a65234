/*
 * Checks that the evasive rework keeps a moved unit's highest speed penalty after its evasive pips
 * are stripped. The penalty is lost once the unit is unsteady or prone, and it shows on the HUD
 * name and evasive displays. Each test starts from the combat built in the constructor, with the
 * target at two pips, and reads the to-hit penalty through Modifiers from
 * TacticalGameChangesTests. The last test restarts the mod with the setting off and expects
 * neither the mod's postfixes nor a kept penalty.
 */
using BattleTech;
using BattleTech.UI;
using HarmonyLib;
using System.Linq;
using System.Reflection;
using Xunit;
using static Tests.TacticalGameChangesTests;

namespace Tests
{
    public class EvasiveReworkTests
    {
        private readonly CombatGameState combat;
        private readonly Mech shooter;
        private readonly Mech target;

        /// <summary>
        /// A daylight combat: a shooter and a target whose move earned it two evasive pips.
        /// </summary>
        public EvasiveReworkTests()
        {
            Mods.StartExtendedCE();
            combat = NewCombat();
            shooter = AddMech(combat, "evasive_shooter");
            target = AddMech(combat, "evasive_target");
            combat._Init();
            // Two pips give the penalty of 2 that every test reads first; the tests then change
            // the pips to see what happens to the kept value.
            target.EvasivePipsCurrent = 2;
        }

        [Fact]
        public void MovedUnitKeepsItsSpeedPenaltyAgainstASecondAttack()
        {
            // The kept penalty only rises: 2 stays at 0 pips, 3 pips lift it to 3, and a later
            // drop to 1 pip still reads 3.
            Assert.Equal(2f, Modifiers(shooter, target));
            // The first attack stripped its pips.
            target.EvasivePipsCurrent = 0;
            Assert.Equal(2f, Modifiers(shooter, target));
            // A longer move raises it.
            target.EvasivePipsCurrent = 3;
            Assert.Equal(3f, Modifiers(shooter, target));
            target.EvasivePipsCurrent = 1;
            Assert.Equal(3f, Modifiers(shooter, target));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UnsteadyOrKnockedDownUnitLosesIt(bool unsteady)
        {
            // This read records the penalty before either state is set; once it is cleared by
            // unsteady or prone, clearing those states again does not bring it back.
            Assert.Equal(2f, Modifiers(shooter, target));
            target.EvasivePipsCurrent = 0;
            if (unsteady) target.IsUnsteady = true;
            else target.IsProne = true;

            Assert.Equal(0f, Modifiers(shooter, target));
            target.IsUnsteady = target.IsProne = false;
            Assert.Equal(0f, Modifiers(shooter, target));
        }

        [Fact]
        public void NameAndEvasiveDisplaysShowTheKeptPenalty()
        {
            // This read records the penalty of 2 at two pips, so both displays have a kept penalty
            // to show after the pips go to 0.
            Modifiers(shooter, target);
            target.EvasivePipsCurrent = 0;
            CombatHUDActorNameDisplay name = new CombatHUDActorNameDisplay { DisplayedActor = target };
            name.NameText.SetText("LCT-1V");
            CombatHUDActorInfo info = new CombatHUDActorInfo { DisplayedActor = target };

            name.RefreshInfo(default(VisibilityLevel));
            info.RefreshEvasiveDisplay();

            Assert.Equal("LCT-1V STICKY EVASION +2", name.NameText.text);
            Assert.Equal("STICKY EVASION +2", info.EvasiveText.text);
        }

        [Fact]
        public void SettingOffPatchesNoneOfTheThree()
        {
            Mods.StartExtendedCE(settings => settings["UseEvasiveRework"] = false);

            MethodBase[] methods =
            {
                AccessTools.Method(typeof(ToHit), nameof(ToHit.GetTargetSpeedModifier)),
                AccessTools.Method(typeof(CombatHUDActorNameDisplay), nameof(CombatHUDActorNameDisplay.RefreshInfo)),
                AccessTools.Method(typeof(CombatHUDActorInfo), nameof(CombatHUDActorInfo.RefreshEvasiveDisplay)),
            };
            // The mod's postfixes are found by their Harmony owner id; a method with no patch info
            // at all gives null through ?. and also passes.
            Assert.All(methods, method => Assert.Null(Harmony.GetPatchInfo(method)?.Postfixes.FirstOrDefault(patch => patch.owner == "BEX.BattleTech.Extended_CE")));
            // With the rework off the penalty simply follows the pips, so stripping them to 0
            // leaves 0.
            Assert.Equal(2f, Modifiers(shooter, target));
            target.EvasivePipsCurrent = 0;
            Assert.Equal(0f, Modifiers(shooter, target));
        }
    }
}
