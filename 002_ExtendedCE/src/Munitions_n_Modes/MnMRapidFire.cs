using BattleTech;
using BattleTech.UI;
using System;

namespace Extended_CE.Munitions_n_Modes
{
    class MnMRapidFire
    {
        /// <summary>
        /// Rapid-fire autocannons fire 1 to 6 shots a turn, as the tabletop rotary autocannon does.
        /// The mode is not stored anywhere: it is the weapon's ShotsWhenFired. Mode 0 (a click)
        /// steps up one shot, from 6 back to single fire, and names the new rate in a floatie;
        /// modes 1 to 6 set that many shots; any other mode (99 after a contract) returns to
        /// single fire.
        /// </summary>
        public static void SwitchRapidFireACMode(Weapon weapon, int mode)
        {
            int current = weapon.ShotsWhenFired;
            int target = 1;
            if (mode == 0)
                target = current < 6 ? current + 1 : 1;
            else if (mode > 0 && mode <= 6)
                target = mode;
            if (target == current) return;

            // Every shot generates the heat of one shot of the def, so heat follows the shot count.
            float heatPerShot = (float)weapon.weaponDef.HeatGenerated / weapon.weaponDef.ShotsWhenFired;
            weapon.StatCollection.ModifyStat<float>("", -1, "HeatGenerated", StatCollection.StatOperation.Set, weapon.HeatGenerated + (target - current) * heatPerShot, -1, true);
            weapon.StatCollection.ModifyStat<int>("", -1, "ShotsWhenFired", StatCollection.StatOperation.Set, target, -1, true);
            weapon.SetAmmoBoxes(weapon.parent.ammoBoxes);

            if (mode == 0)
                UnityGameInstance.BattleTechGame.Combat.MessageCenter.PublishMessage(new AddSequenceToStackMessage(new ShowActorInfoSequence(weapon.parent, target == 1 ? "SINGLE FIRE" : "RAPID FIRE x" + target, FloatieMessage.MessageNature.Neutral, false)));
        }

        /// <summary>
        /// At turn start AI rapid-fire autocannons fire as many shots as they have rounds left, up
        /// to 6, and single fire once empty.
        /// </summary>
        public static void AITurnStart(AITeam aiTeam)
        {
            foreach (AbstractActor unit in aiTeam.units)
            {
                foreach (Weapon weapon in unit.Weapons)
                {
                    switch (weapon.WeaponSubType)
                    {
                        case WeaponSubType.RAC2:
                        case WeaponSubType.RAC5:
                        case WeaponSubType.RAC10:
                        case WeaponSubType.RAC20:
                            SwitchRapidFireACMode(weapon, Math.Min(Math.Max(weapon.CurrentAmmo, 1), 6));
                            break;
                    }
                }
            }
        }
    }
}
