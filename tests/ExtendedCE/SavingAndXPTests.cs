/*
 * Tests two rules of the Extended CE mod: whether the options menu lets the player save while a
 * combat is running, and how the XP shown after a mission is scaled and capped. MenuInCombat puts
 * a new sim state and a combat with the given turn-director flags on the static game instance,
 * then builds the menu whose CanSave and SetSaveTooltip read them. Award sets up a pilot, sim
 * state and contract, runs the after-action widget's FillInPilotData, and returns the XP shown and
 * the pilot's unspent XP. Each test starts the mod first, some with a changed setting.
 */
using BattleTech;
using BattleTech.Framework;
using BattleTech.Save.SaveGameStructure;
using BattleTech.UI;
using Xunit;

namespace Tests
{
    public class SavingAndXPTests
    {
        /// <summary>
        /// Every call replaces both Simulation and Combat on the shared static game instance, so a
        /// menu built here sees only the begun/over flags given now.
        /// </summary>
        private static SimGameOptionsMenu MenuInCombat(bool begun, bool over)
        {
            UnityGameInstance.BattleTechGame.Simulation = new SimGameState();
            UnityGameInstance.BattleTechGame.Combat = new CombatGameState { TurnDirector = new TurnDirector { GameHasBegun = begun, IsMissionOver = over } };
            return new SimGameOptionsMenu();
        }

        /// <summary>
        /// Returns the shown XP and UnspentXP after FillInPilotData(xpEarned); totalXP places the
        /// pilot against the difficulty caps and XPMax, and MaximumDebt 41 or 20 leaves the award
        /// neither scaled nor capped.
        /// </summary>
        private static (int shown, int unspent) Award(int xpEarned, int totalXP, int unspentXP, int difficulty, bool clan = false, int maximumDebt = 63)
        {
            Pilot pilot = new Pilot { TotalXP = totalXP };
            // The tests expect UnspentXP to read this statistic back, lowered by whatever part of
            // xpEarned is cut.
            pilot.StatCollection.AddStatistic("ExperienceUnspent", unspentXP);
            SimGameState sim = new SimGameState();
            sim.Constants.Story.MaximumDebt = maximumDebt;
            Contract contract = new Contract { Override = new ContractOverride { finalDifficulty = difficulty } };
            // A clan target skips the difficulty scaling but still takes the XPMax cap.
            contract.Override.targetTeam.FactionValue = new FactionValue { IsClan = clan };
            AAR_UnitStatusWidget widget = new AAR_UnitStatusWidget { simState = sim, UnitData = new UnitResult { pilot = pilot }, contract = contract };
            widget.FillInPilotData(xpEarned);
            return (widget.shownXPEarned, pilot.UnspentXP);
        }

        [Fact]
        public void SavingIsRefusedDuringAMissionWithItsReasonAndNoFailurePopup()
        {
            Mods.StartExtendedCE();

            SimGameOptionsMenu menu = MenuInCombat(true, false);
            Assert.False(menu.CanSave());
            menu.SetSaveTooltip();
            // The disabled state's tooltip data is cast to BaseDescriptionDef to read the
            // refusal's title and text.
            BaseDescriptionDef reason = (BaseDescriptionDef)menu.saveTooltip.stateData[ButtonState.Disabled].data;
            Assert.Equal(("Unable to Save", "Saving during combat missions disabled to prevent errors and bugs."), (reason.Name, reason.Details));
            SaveGameStructure save = new SaveGameStructure();
            // While saving is refused the failed-save popup is not built, so the refusal shows
            // only as the tooltip.
            save.GetFailedToSavePopup();
            Assert.False(save.failedToSavePopupBuilt);
        }

        [Fact]
        public void SavingFollowsTheGameOutsideTheMissionsTurnsOrWhenAllowed()
        {
            Mods.StartExtendedCE();
            // A combat whose turns haven't begun, or whose mission is over, does not block saving.
            Assert.True(MenuInCombat(false, false).CanSave());
            Assert.True(MenuInCombat(true, true).CanSave());

            // With the override setting on, a running mission allows saving and the tooltip gets
            // no disabled-state entry at all.
            Mods.StartExtendedCE(settings => settings["CombatSavesDontWorkEnableAnyway"] = true);
            SimGameOptionsMenu menu = MenuInCombat(true, false);
            Assert.True(menu.CanSave());
            menu.SetSaveTooltip();
            Assert.Empty(menu.saveTooltip.stateData);
        }

        [Fact]
        public void EarnedXPIsScaledByDifficultyCapsAndCappedAtXPMax()
        {
            Mods.StartExtendedCE();

            // Difficulty 2 falls off between the caps 2000 and 4000: at 3000 half is earned and the
            // cut is taken from unspent XP.
            Assert.Equal((500, 1500), Award(1000, 3000, 2000, 2));
            // A clan target is not scaled; past XPMax (60000) only the headroom is earned, and
            // only the cut is taken from the pilot's unspent XP.
            Assert.Equal((200, 1200), Award(1000, 59800, 2000, 2, clan: true));
        }

        [Fact]
        public void XPScalingFloorsAtMinXPMultiplierAndStaysOutOfEasierCampaignModes()
        {
            Mods.StartExtendedCE();

            // At 3900, 95% of the way from 2000 to 4000, the multiplier would be 0.05; it is
            // raised to the floor 0.1, so 100 is shown and 900 cut from 2000.
            Assert.Equal((100, 1100), Award(1000, 3900, 2000, 2));
            Assert.Equal((100, 1100), Award(1000, 40000, 2000, 15));
            // Difficulty 1 at 1999 XP keeps the full 1000 and cuts nothing.
            Assert.Equal((1000, 2000), Award(1000, 1999, 2000, 1));
            // With a lower MaximumDebt even the XPMax headroom that limited this same clan case to
            // 200 no longer applies.
            Assert.Equal((1000, 2000), Award(1000, 59800, 2000, 2, clan: true, maximumDebt: 41));
            Assert.Equal((1000, 2000), Award(1000, 3000, 2000, 2, maximumDebt: 20));
        }
    }
}
