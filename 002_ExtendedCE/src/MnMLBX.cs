/*
 * Switches weapons of the LB2X, LB5X, LB10X and LB20X subtypes between a multi-shot cluster mode
 * and a single-shot slug mode by overwriting their damage, shot-count, instability and
 * volley-divisor stats. ModifyLBXWeapon is the only method that writes those stats;
 * MiddleMouseClick, AITurnStart, AIChooseModeOnShoot and Cleanup work out the target values and
 * call it. Core.Settings.TabletopWeapons picks one of two rule sets: scaling by the cluster size,
 * or a fixed table of values. The AI methods total the unit's matching LB and AC ammunition so
 * that each weapon is only put into a mode that has ammunition left to fire.
 */
using BattleTech;
using HarmonyLib;
using System.Collections.Generic;

namespace Extended_CE
{
	/// <summary>
	/// Stateless holder of static helpers. A weapon counts as being in slug mode when its
	/// ShotsWhenFired is 1, and in cluster mode when it is above 1; every method below reads the
	/// current mode this way.
	/// </summary>
	class MnMLBX
	{
		/// <summary>
		/// Overwrites the weapon's four mode stats with the given values through StatOperation.Set,
		/// so the previous values do not stack with the new ones. Callers pass volleyDivisor 0 for
		/// slug mode and the cluster shot count for cluster mode.
		/// </summary>
		public static void ModifyLBXWeapon(Weapon weapon, float damage, int shotsWhenFired, float instability, int volleyDivisor)
		{
			// The shot count has to be read before it is overwritten, because the accuracy
			// adjustment below compares the old count with the new one.
			int oldSWF = weapon.StatCollection.GetValue<int>("ShotsWhenFired");
			weapon.StatCollection.ModifyStat<float>("", -1, "DamagePerShot", StatCollection.StatOperation.Set, damage);
			weapon.StatCollection.ModifyStat<int>("", -1, "ShotsWhenFired", StatCollection.StatOperation.Set, shotsWhenFired);
			weapon.StatCollection.ModifyStat<float>("", -1, "Instability", StatCollection.StatOperation.Set, instability);
			weapon.StatCollection.ModifyStat<int>("", -1, "VolleyDivisor", StatCollection.StatOperation.Set, volleyDivisor);
			// The accuracy change applies only when the shot count really changes, and only when
			// one side of the change is a single shot. Example: slug to LB10X cluster (1 to 8)
			// subtracts 2.0 from AccuracyModifier, and 8 back to 1 adds the 2.0 back. A change
			// such as 2 to 12 leaves the modifier alone, and calling again with the same count
			// does not apply the 2.0 twice.
			if (Core.Settings.TTWpnRangeLBXClusterModifier)
			{
				if (oldSWF != shotsWhenFired)
				{
					if (oldSWF == 1)
						weapon.StatCollection.ModifyStat<float>("", -1, "AccuracyModifier", StatCollection.StatOperation.Set, weapon.StatCollection.GetValue<float>("AccuracyModifier") - 2.0f);
					else if (shotsWhenFired == 1)
						weapon.StatCollection.ModifyStat<float>("", -1, "AccuracyModifier", StatCollection.StatOperation.Set, weapon.StatCollection.GetValue<float>("AccuracyModifier") + 2.0f);
				}
			}
			// Hands the parent unit's ammo boxes back to the weapon after its stats change, so the
			// weapon is tied to the unit's current boxes again in its new mode.
			weapon.SetAmmoBoxes(weapon.parent.ammoBoxes);
		}

		/// <summary>
		/// Flips a single weapon to the opposite mode, whatever the ammunition. Each subtype has
		/// two paths. Under tabletop rules the damage and instability are multiplied or divided by
		/// the cluster size. Otherwise fixed values are looked up from the current ones. In the
		/// fixed tables, each cluster value and its slug value map onto each other in both
		/// directions, so toggling twice returns the weapon to its starting stats.
		/// </summary>
		public static void MiddleMouseClick(Weapon weapon)
		{
			switch (weapon.WeaponSubType)
			{
				// LB2X: the tabletop cluster has 2 shots and the non-tabletop cluster has 12.
				case WeaponSubType.LB2X:
					if (Core.Settings.TabletopWeapons) {
						// Tabletop example: a cluster of 2 shots at 1 damage becomes a slug of 2
						// damage with double the instability. The reverse halves both values and
						// restores 2 shots with a divisor of 2.
						if (weapon.ShotsWhenFired > 1)
							ModifyLBXWeapon(weapon, weapon.DamagePerShot * 2, 1, weapon.Instability() * 2, 0);
						else
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 2, 2, weapon.Instability() / 2, 2);
					}
					else {
						if (weapon.ShotsWhenFired > 1) {
							// Each slug value is chosen from the current per-shot cluster value:
							// cluster damage 3 or below gives 30, 4 gives 35 and 5 or more gives
							// 40. Instability 1 or below gives 5, 2 gives 10 and 3 or more gives
							// 15.
							float damage = 30f;
							float instability = 5f;
							if (weapon.DamagePerShot == 4)
								damage = 35f;
							else if (weapon.DamagePerShot >= 5)
								damage = 40f;
							if (weapon.Instability() == 2)
								instability = 10f;
							else if (weapon.Instability() >= 3)
								instability = 15f;
							ModifyLBXWeapon(weapon, damage, 1, instability, 0);
						}
						else {
							// This reverses the slug table above: 30 damage gives 3, 35 gives 4
							// and 40 gives 5. Any slug damage that is not 35 and is below 40 falls
							// back to 3.
							float damage = 3f;
							float instability = 1f;
							if (weapon.DamagePerShot == 35)
								damage = 4f;
							else if (weapon.DamagePerShot >= 40)
								damage = 5f;
							if (weapon.Instability() == 10)
								instability = 2f;
							else if (weapon.Instability() >= 15)
								instability = 3f;
							ModifyLBXWeapon(weapon, damage, 12, instability, 12);
						}
					}
					break;
				// LB5X: the tabletop cluster has 5 shots and the non-tabletop cluster has 10.
				case WeaponSubType.LB5X:
					if (Core.Settings.TabletopWeapons) {
						if (weapon.ShotsWhenFired > 1)
							ModifyLBXWeapon(weapon, weapon.DamagePerShot * 5, 1, weapon.Instability() * 5, 0);
						else
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 5, 5, weapon.Instability() / 5, 5);
					}
					else {
						if (weapon.ShotsWhenFired > 1) {
							// Cluster-to-slug table: damage 6, 7, 8 becomes 45, 50, 55, and
							// instability 2, 3, 4, 6 becomes 5, 10, 15, 20. A cluster instability
							// of 5 matches none of the tests, so it keeps the default of 5.
							float damage = 45f;
							float instability = 5f;
							if (weapon.DamagePerShot == 7)
								damage = 50f;
							else if (weapon.DamagePerShot >= 8)
								damage = 55f;
							if (weapon.Instability() == 3)
								instability = 10f;
							else if (weapon.Instability() == 4)
								instability = 15f;
							else if (weapon.Instability() >= 6)
								instability = 20f;
							ModifyLBXWeapon(weapon, damage, 1, instability, 0);
						}
						else {
							// Slug-to-cluster table: damage 50 becomes 7 and 55 or more becomes 8,
							// with everything else becoming 6. Instability 10, 15 and 20 or more
							// becomes 3, 4 and 6, with everything else becoming 2.
							float damage = 6f;
							float instability = 2f;
							if (weapon.DamagePerShot == 50)
								damage = 7f;
							else if (weapon.DamagePerShot >= 55)
								damage = 8f;
							if (weapon.Instability() == 10)
								instability = 3f;
							else if (weapon.Instability() == 15)
								instability = 4f;
							else if (weapon.Instability() >= 20)
								instability = 6f;
							ModifyLBXWeapon(weapon, damage, 10, instability, 10);
						}
					}
					break;
				// LB10X: the tabletop cluster has 10 shots and the non-tabletop cluster has 8.
				case WeaponSubType.LB10X:
					if (Core.Settings.TabletopWeapons) {
						if (weapon.ShotsWhenFired > 1)
							ModifyLBXWeapon(weapon, weapon.DamagePerShot * 10, 1, weapon.Instability() * 10, 0);
						else
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 10, 10, weapon.Instability() / 10, 10);
					}
					else {
						// Example: a cluster weapon at 10 damage per shot and instability 5
						// becomes a slug of 65 damage and 20 instability. Cleanup or another
						// toggle maps 65 and 20 back to 10 and 5.
						if (weapon.ShotsWhenFired > 1) {
							float damage = 60f;
							float instability = 10f;
							if (weapon.DamagePerShot == 10)
								damage = 65f;
							else if (weapon.DamagePerShot == 11)
								damage = 70f;
							else if (weapon.DamagePerShot >= 12)
								damage = 75f;
							if (weapon.Instability() == 5)
								instability = 20f;
							else if (weapon.Instability() >= 6)
								instability = 30f;
							ModifyLBXWeapon(weapon, damage, 1, instability, 0);
						}
						else {
							// Slug-to-cluster table: damage 65, 70, 75 becomes 10, 11, 12, and
							// instability 20 or 30 and above becomes 5 or 6. Any other value falls
							// back to 9 damage and 4 instability.
							float damage = 9f;
							float instability = 4f;
							if (weapon.DamagePerShot == 65)
								damage = 10f;
							else if (weapon.DamagePerShot == 70)
								damage = 11f;
							else if (weapon.DamagePerShot >= 75)
								damage = 12f;
							if (weapon.Instability() == 20)
								instability = 5f;
							else if (weapon.Instability() >= 30)
								instability = 6f;
							ModifyLBXWeapon(weapon, damage, 8, instability, 8);
						}
					}
					break;
				// LB20X: the tabletop cluster has 20 shots and the non-tabletop cluster has 6.
				case WeaponSubType.LB20X:
					if (Core.Settings.TabletopWeapons) {
						if (weapon.ShotsWhenFired > 1)
							ModifyLBXWeapon(weapon, weapon.DamagePerShot * 20, 1, weapon.Instability() * 20, 0);
						else
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 20, 20, weapon.Instability() / 20, 20);
					}
					else {
						// Cluster damage 20, 21, 22 becomes 100, 110, 120, and instability 10, 11,
						// 12 becomes 20, 30, 40.
						if (weapon.ShotsWhenFired > 1) {
							float damage = 100f;
							float instability = 20f;
							if (weapon.DamagePerShot == 21)
								damage = 110f;
							else if (weapon.DamagePerShot >= 22)
								damage = 120f;
							if (weapon.Instability() == 11)
								instability = 30f;
							else if (weapon.Instability() >= 12)
								instability = 40f;
							ModifyLBXWeapon(weapon, damage, 1, instability, 0);
						}
						else {
							// Slug damage 110 becomes 21 and 120 or more becomes 22, with anything
							// else becoming 20. A slug instability of 30 takes the first branch
							// and becomes 11, while 40 becomes 12.
							float damage = 20f;
							float instability = 10f;
							if (weapon.DamagePerShot == 110)
								damage = 21f;
							else if (weapon.DamagePerShot >= 120)
								damage = 22f;
							if (weapon.Instability() == 30)
								instability = 11f;
							else if (weapon.Instability() >= 30)
								instability = 12f;
							ModifyLBXWeapon(weapon, damage, 6, instability, 6);
						}
					}
					break;
				// Any other subtype is logged and left unchanged, so the caller is expected to
				// pass only the four LB subtypes handled above.
				default:
					Logger.Log("[Error] Unexpected weapon type in MnMLBX.MiddleMouseClick(Weapon weapon)");
					break;
			}
		}

		/// <summary>
		/// Runs once for an AI team. It puts each LB weapon of each unit into a mode that the
		/// unit's ammunition can support before the unit acts. The ammunition totals start again
		/// for every unit. Within a unit they are shared by all of its weapons of the same subtype,
		/// in the order the weapons are listed.
		/// </summary>
		public static void AITurnStart(AITeam aiTeam)
		{
			foreach (AbstractActor unit in aiTeam.units)
			{
				// A value of -1 means "not counted yet". The first weapon of a subtype fills in
				// its totals, and later weapons of that subtype reuse and decrement them instead
				// of counting the boxes again.
				int unitLBX2Ammo = -1, unitLBX5Ammo = -1, unitLBX10Ammo = -1, unitLBX20Ammo = -1;
				int unitAC2Ammo = -1, unitAC5Ammo = -1, unitAC10Ammo = -1, unitAC20Ammo = -1;
				foreach (Weapon weapon in unit.Weapons)
				{
					switch (weapon.WeaponSubType)
					{
						case WeaponSubType.LB2X:
							// The LB ammunition is summed over every box of the matching category
							// on the weapon's parent unit. Example: 36 rounds with a VolleyDivisor
							// of 12 give 3 cluster volleys, and the integer division drops any
							// partial volley. The AC total is kept in raw rounds.
							if (unitLBX2Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue LBX2 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB2X");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(LBX2))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitLBX2Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
							}
							if (unitAC2Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue AC2 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC2");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(AC2))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitAC2Ammo = ammoCount;
							}
							// Non-tabletop rule: a cluster weapon switches to slug only when no LB
							// volley remains and AC rounds do, and a slug weapon switches back to
							// cluster whenever an LB volley remains. Otherwise the weapon keeps
							// its current mode.
							if (!Core.Settings.TabletopWeapons) {
								if (unitLBX2Ammo <= 0 && unitAC2Ammo > 0 && weapon.ShotsWhenFired > 1)
								{
									float damage = 30f;
									float instability = 5f;
									if (weapon.DamagePerShot == 4)
										damage = 35f;
									else if (weapon.DamagePerShot >= 5)
										damage = 40f;
									if (weapon.Instability() == 2)
										instability = 10f;
									else if (weapon.Instability() >= 3)
										instability = 15f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else if (unitLBX2Ammo > 0 && weapon.ShotsWhenFired == 1)
								{
									float damage = 3f;
									float instability = 1f;
									if (weapon.DamagePerShot == 35)
										damage = 4f;
									else if (weapon.DamagePerShot >= 40)
										damage = 5f;
									if (weapon.Instability() == 10)
										instability = 2f;
									else if (weapon.Instability() >= 15)
										instability = 3f;
									ModifyLBXWeapon(weapon, damage, 12, instability, 12);
								}
								// One volley is reserved for this weapon whatever mode it ends up
								// in, so a second LB2X on the same unit sees one volley fewer.
								// Example: with 1 volley, the first weapon takes it and the second
								// sees 0.
								if (unitLBX2Ammo > 0)
									unitLBX2Ammo--;
							}
							else {
								// Tabletop rule: any remaining AC ammunition takes precedence, so
								// a cluster weapon switches to slug. Cluster is chosen only when
								// the AC total is 0 and LB volleys remain. This branch does not
								// decrement either total.
								if (unitAC2Ammo > 0) {
									if (weapon.ShotsWhenFired > 1)
										ModifyLBXWeapon(weapon, weapon.DamagePerShot * 2, 1, weapon.Instability() * 2, 0);
								}
								else if (unitLBX2Ammo > 0 && weapon.ShotsWhenFired == 1) {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 2, 2, weapon.Instability() / 2, 2);
								}
							}
							break;
						// LB5X follows the same steps as LB2X, with the LB5X and AC5 ammunition
						// categories and the LB5X value tables.
						case WeaponSubType.LB5X:
							if (unitLBX5Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue LBX5 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB5X");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(LBX5))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitLBX5Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
							}
							if (unitAC5Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue AC5 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC5");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(AC5))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitAC5Ammo = ammoCount;
							}
							if (!Core.Settings.TabletopWeapons) {
								if (unitLBX5Ammo <= 0 && unitAC5Ammo > 0 && weapon.ShotsWhenFired > 1)
								{
									float damage = 45f;
									float instability = 5f;
									if (weapon.DamagePerShot == 7)
										damage = 50f;
									else if (weapon.DamagePerShot >= 8)
										damage = 55f;
									if (weapon.Instability() == 3)
										instability = 10f;
									else if (weapon.Instability() == 4)
										instability = 15f;
									else if (weapon.Instability() >= 6)
										instability = 20f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else if (unitLBX5Ammo > 0 && weapon.ShotsWhenFired == 1)
								{
									float damage = 6f;
									float instability = 2f;
									if (weapon.DamagePerShot == 50)
										damage = 7f;
									else if (weapon.DamagePerShot >= 55)
										damage = 8f;
									if (weapon.Instability() == 10)
										instability = 3f;
									else if (weapon.Instability() == 15)
										instability = 4f;
									else if (weapon.Instability() >= 20)
										instability = 6f;
									ModifyLBXWeapon(weapon, damage, 10, instability, 10);
								}
								if (unitLBX5Ammo > 0)
									unitLBX5Ammo--;
							}
							else {
								if (unitAC5Ammo > 0) {
									if (weapon.ShotsWhenFired > 1)
										ModifyLBXWeapon(weapon, weapon.DamagePerShot * 5, 1, weapon.Instability() * 5, 0);
								}
								else if (unitLBX5Ammo > 0 && weapon.ShotsWhenFired == 1) {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 5, 5, weapon.Instability() / 5, 5);
								}
							}
							break;
						// LB10X follows the same steps, with the LB10X and AC10 categories and the
						// LB10X value tables.
						case WeaponSubType.LB10X:
							if (unitLBX10Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue LBX10 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB10X");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(LBX10))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitLBX10Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
							}
							if (unitAC10Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue AC10 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC10");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(AC10))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitAC10Ammo = ammoCount;
							}
							if (!Core.Settings.TabletopWeapons) {
								if (unitLBX10Ammo <= 0 && unitAC10Ammo > 0 && weapon.ShotsWhenFired > 1)
								{
									float damage = 60f;
									float instability = 10f;
									if (weapon.DamagePerShot == 10)
										damage = 65f;
									else if (weapon.DamagePerShot == 11)
										damage = 70f;
									else if (weapon.DamagePerShot >= 12)
										damage = 75f;
									if (weapon.Instability() == 5)
										instability = 20f;
									else if (weapon.Instability() >= 6)
										instability = 30f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else if (unitLBX10Ammo > 0 && weapon.ShotsWhenFired == 1)
								{
									float damage = 9f;
									float instability = 4f;
									if (weapon.DamagePerShot == 65)
										damage = 10f;
									else if (weapon.DamagePerShot == 70)
										damage = 11f;
									else if (weapon.DamagePerShot >= 75)
										damage = 12f;
									if (weapon.Instability() == 20)
										instability = 5f;
									else if (weapon.Instability() >= 30)
										instability = 6f;
									ModifyLBXWeapon(weapon, damage, 8, instability, 8);
								}
								if (unitLBX10Ammo > 0)
									unitLBX10Ammo--;
							}
							else {
								if (unitAC10Ammo > 0) {
									if (weapon.ShotsWhenFired > 1)
										ModifyLBXWeapon(weapon, weapon.DamagePerShot * 10, 1, weapon.Instability() * 10, 0);
								}
								else if (unitLBX10Ammo > 0 && weapon.ShotsWhenFired == 1) {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 10, 10, weapon.Instability() / 10, 10);
								}
							}
							break;
						// LB20X follows the same steps, with the LB20X and AC20 categories and the
						// LB20X value tables. Weapons of other subtypes fall through the switch
						// untouched.
						case WeaponSubType.LB20X:
							if (unitLBX20Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue LBX20 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB20X");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(LBX20))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitLBX20Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
							}
							if (unitAC20Ammo < 0)
							{
								int ammoCount = 0;
								AmmoCategoryValue AC20 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC20");
								foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
								{
									if (ammoBox.ammoCategoryValue.Equals(AC20))
									{
										ammoCount += ammoBox.CurrentAmmo;
									}
								}
								unitAC20Ammo = ammoCount;
							}
							if (!Core.Settings.TabletopWeapons) {
								if (unitLBX20Ammo <= 0 && unitAC20Ammo > 0 && weapon.ShotsWhenFired > 1)
								{
									float damage = 100f;
									float instability = 20f;
									if (weapon.DamagePerShot == 21)
										damage = 110f;
									else if (weapon.DamagePerShot >= 22)
										damage = 120f;
									if (weapon.Instability() == 11)
										instability = 30f;
									else if (weapon.Instability() >= 12)
										instability = 40f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else if (unitLBX20Ammo > 0 && weapon.ShotsWhenFired == 1)
								{
									float damage = 20f;
									float instability = 10f;
									if (weapon.DamagePerShot == 110)
										damage = 21f;
									else if (weapon.DamagePerShot >= 120)
										damage = 22f;
									if (weapon.Instability() == 30)
										instability = 11f;
									else if (weapon.Instability() >= 30)
										instability = 12f;
									ModifyLBXWeapon(weapon, damage, 6, instability, 6);
								}
								if (unitLBX20Ammo > 0)
									unitLBX20Ammo--;
							}
							else {
								if (unitAC20Ammo > 0) {
									if (weapon.ShotsWhenFired > 1)
										ModifyLBXWeapon(weapon, weapon.DamagePerShot * 20, 1, weapon.Instability() * 20, 0);
								}
								else if (unitLBX20Ammo > 0 && weapon.ShotsWhenFired == 1) {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 20, 20, weapon.Instability() / 20, 20);
								}
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Called for an AI attack, before the weapons fire. It first decides, for each LB subtype,
		/// whether cluster mode suits the target, using its type, its stance and its armour at each
		/// location the attacker can hit. It then sets each weapon in the attack order to cluster
		/// or slug. Ammunition is counted and rationed the same way as in AITurnStart, and the
		/// counts are only local tallies for this call.
		/// </summary>
		public static void AIChooseModeOnShoot(AbstractActor unit, AttackOrderInfo attackOrder)
		{
			// The target may not be an AbstractActor. In that case targetActor is null, and the
			// null checks below skip the stance and armour tests.
			AbstractActor targetActor = attackOrder.TargetUnit as AbstractActor;
			bool targetIsMech = attackOrder.TargetUnit is Mech;
			bool useLBX2 = false, useLBX5 = false, useLBX10 = false, useLBX20 = false;
			// Non-tabletop rule: cluster is chosen for every subtype against any target that is
			// not a Mech. It is also chosen against a target that is unsteady but not prone.
			if (!Core.Settings.TabletopWeapons) {
				useLBX2 = !targetIsMech;
				useLBX5 = useLBX2;
				useLBX10 = useLBX2;
				useLBX20 = useLBX2;
				if (targetActor != null)
				{
					if (!targetActor.IsProne && targetActor.IsUnsteady)
					{
						useLBX2 = true;
						useLBX5 = true;
						useLBX10 = true;
						useLBX20 = true;
					}
				}
			}
			else {
				// Tabletop rule: only Vehicle targets pick cluster outright. Every other target
				// goes on to the armour tests below.
				if (attackOrder.TargetUnit is Vehicle) {
					useLBX2 = true;
					useLBX5 = true;
					useLBX10 = true;
					useLBX20 = true;
				}
			}
			// The armour analysis runs only for Mech targets that no rule above has already marked
			// for cluster. The four flags are set together in every branch above, so testing
			// useLBX2 alone is enough.
			if (!useLBX2 && targetActor != null && targetIsMech)
			{
				float multiplier = 1.0f;
				// Higher GuardLevel values scale every threshold down. Example: GuardLevel 2 gives
				// a multiplier of 0.6, so the LB2X threshold becomes 9 × 0.6 = 5.4 and the AC2
				// threshold becomes 18. Guard levels other than 1 to 3 keep 1.0.
				switch (targetActor.GuardLevel)
				{
					case 1:
						multiplier = 0.8f;
						break;
					case 2:
						multiplier = 0.6f;
						break;
					case 3:
						multiplier = 0.4f;
						break;
				}
				// The LB thresholds are compared with armour alone, to decide whether cluster fire
				// can strip a location. The AC thresholds are compared with armour plus structure,
				// to decide whether a single slug could destroy it.
				float lbx2Threshold = 9f * multiplier;
				float lbx5Threshold = 12f * multiplier;
				float lbx10Threshold = 18f * multiplier;
				float lbx20Threshold = 20f * multiplier;
				float ac2Threshold = 30f * multiplier;
				float ac5Threshold = 45f * multiplier;
				float ac10Threshold = 60f * multiplier;
				float ac20Threshold = 100f * multiplier;
				if (Core.Settings.TabletopWeapons) {
					lbx2Threshold = 10f * multiplier;
					lbx5Threshold = 16f * multiplier;
					ac2Threshold = 20f * multiplier;
					ac5Threshold = 40f * multiplier;
				}
				// Each location is tested on its own, and any one location can only turn flags on.
				// A low armour value enables its own subtype and every larger one. Example: armour
				// 15 against thresholds 9, 12 and 18 enables LB10X and LB20X only.
				bool clusterBreaksThrough = false;
				List<int> possibleHitLocations = attackOrder.TargetUnit.GetPossibleHitLocations(unit);
				for (int i = 0; i < possibleHitLocations.Count; i++)
				{
					// A head location with no armour left enables cluster for all four subtypes.
					// The head is not used in the armour-plus-structure tests.
					if (possibleHitLocations[i] == (int)ArmorLocation.Head)
					{
						if (attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) <= 0f)
						{
							useLBX2 = true;
							useLBX5 = true;
							useLBX10 = true;
							useLBX20 = true;
						}
					}
					else
					{
						float armorStructure = attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) + attackOrder.TargetUnit.StructureForLocation(possibleHitLocations[i]);
						if (attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) < lbx2Threshold)
						{
							useLBX2 = true;
							useLBX5 = true;
							useLBX10 = true;
							useLBX20 = true;
							// clusterBreaksThrough records that armour plus structure at some
							// location is below the threshold, meaning cluster fire could break
							// through there. When that happens, the slug check below is skipped.
							if (armorStructure < lbx2Threshold)
							{
								clusterBreaksThrough = true;
							}
						}
						else if (attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) < lbx5Threshold)
						{
							useLBX5 = true;
							useLBX10 = true;
							useLBX20 = true;
							if (armorStructure < lbx5Threshold)
							{
								clusterBreaksThrough = true;
							}
						}
						else if (attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) < lbx10Threshold)
						{
							useLBX10 = true;
							useLBX20 = true;
							if (armorStructure < lbx10Threshold)
							{
								clusterBreaksThrough = true;
							}
						}
						else if (attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) <= lbx20Threshold)
						{
							useLBX20 = true;
							if (armorStructure < lbx20Threshold)
							{
								clusterBreaksThrough = true;
							}
						}
					}
				}
				// When no location can be broken through by cluster fire, each location whose
				// armour plus structure is within a slug's threshold switches that subtype and
				// every larger one back to slug. Example: 50 points against thresholds 30, 45 and
				// 60 switches off cluster for LB10X and LB20X only.
				if (!clusterBreaksThrough)
				{
					for (int i = 0; i < possibleHitLocations.Count; i++)
					{
						if (possibleHitLocations[i] != (int)ArmorLocation.Head)
						{
							float armorStructure = attackOrder.TargetUnit.ArmorForLocation(possibleHitLocations[i]) + attackOrder.TargetUnit.StructureForLocation(possibleHitLocations[i]);
							if (armorStructure <= ac2Threshold)
							{
								useLBX2 = false;
								useLBX5 = false;
								useLBX10 = false;
								useLBX20 = false;
							}
							else if (armorStructure <= ac5Threshold)
							{
								useLBX5 = false;
								useLBX10 = false;
								useLBX20 = false;
							}
							else if (armorStructure <= ac10Threshold)
							{
								useLBX10 = false;
								useLBX20 = false;
							}
							else if (armorStructure <= ac20Threshold)
							{
								useLBX20 = false;
							}
						}
					}
				}
			}
			// The shared tallies work as in AITurnStart, but they cover only the weapons in this
			// attack order, which are walked in order.
			int unitLBX2Ammo = -1, unitLBX5Ammo = -1, unitLBX10Ammo = -1, unitLBX20Ammo = -1;
			int unitAC2Ammo = -1, unitAC5Ammo = -1, unitAC10Ammo = -1, unitAC20Ammo = -1;
			foreach (Weapon weapon in attackOrder.Weapons)
			{
				switch (weapon.WeaponSubType)
				{
					case WeaponSubType.LB2X:
						if (unitLBX2Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue LBX2 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB2X");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(LBX2))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitLBX2Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
						}
						// AC ammunition is kept in raw rounds, because one slug shot uses one
						// round.
						if (unitAC2Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue AC2 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC2");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(AC2))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitAC2Ammo = ammoCount;
						}
						// keepCurrentMode set to true leaves the weapon in its current mode, and
						// slugMode chooses slug over cluster mode. These variables are declared
						// here and reused by the later cases, because all sections of the switch
						// share one scope.
						bool keepCurrentMode = false;
						bool slugMode = true;
						bool noAC = (unitAC2Ammo <= 0);
						bool noLBX = (unitLBX2Ammo <= 0);
						// Choice for each weapon: with no ammunition of either kind, the mode
						// stays as it is. With only one kind, that kind's mode is used. With both,
						// the flag computed above decides. Whichever kind is chosen has one unit
						// of its tally used up, so a later weapon of the same subtype may be
						// pushed to the other mode. Example: with one LB volley and two weapons,
						// both choosing cluster, the second weapon finds the LB tally empty and
						// takes slug.
						if (noAC && noLBX)
						{
							keepCurrentMode = true;
						}
						else if (noAC)
						{
							unitLBX2Ammo--;
							if (weapon.ShotsWhenFired == 1)
							{
								slugMode = false;
							}
							else
								keepCurrentMode = true;
						}
						else if (noLBX)
						{
							unitAC2Ammo--;
							if (weapon.ShotsWhenFired > 1)
							{
								slugMode = true;
							}
							else
								keepCurrentMode = true;
						}
						else
						{
							if (useLBX2)
							{
								unitLBX2Ammo--;
								if (weapon.ShotsWhenFired == 1)
								{
									slugMode = false;
								}
								else
									keepCurrentMode = true;
							}
							else
							{
								unitAC2Ammo--;
								if (weapon.ShotsWhenFired > 1)
								{
									slugMode = true;
								}
								else
									keepCurrentMode = true;
							}
						}
						// The stats are rewritten only when the weapon is not already in the
						// chosen mode, so a weapon already set correctly is not converted a second
						// time.
						if (!keepCurrentMode)
						{
							if (slugMode) {
								// The slug and cluster values come from the same tables that
								// MiddleMouseClick uses for LB2X.
								if (!Core.Settings.TabletopWeapons) {
									float damage = 30f;
									float instability = 5f;
									if (weapon.DamagePerShot == 4)
										damage = 35f;
									else if (weapon.DamagePerShot >= 5)
										damage = 40f;
									if (weapon.Instability() == 2)
										instability = 10f;
									else if (weapon.Instability() >= 3)
										instability = 15f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot * 2, 1, weapon.Instability() * 2, 0);
								}
							}
							else {
								if (!Core.Settings.TabletopWeapons) {
									float damage = 3f;
									float instability = 1f;
									if (weapon.DamagePerShot == 35)
										damage = 4f;
									else if (weapon.DamagePerShot >= 40)
										damage = 5f;
									if (weapon.Instability() == 10)
										instability = 2f;
									else if (weapon.Instability() >= 15)
										instability = 3f;
									ModifyLBXWeapon(weapon, damage, 12, instability, 12);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 2, 2, weapon.Instability() / 2, 2);
								}
							}
						}
						break;
					// LB5X repeats the LB2X decision with its own tallies and useLBX5. The flags
					// declared in the LB2X section have to be reset here, because they still hold
					// the last weapon's result.
					case WeaponSubType.LB5X:
						if (unitLBX5Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue LBX5 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB5X");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(LBX5))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitLBX5Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
						}
						if (unitAC5Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue AC5 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC5");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(AC5))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitAC5Ammo = ammoCount;
						}
		   				// These resets are required: without them a keepCurrentMode set by an
		   				// earlier weapon would carry over into this weapon's decision.
		   				keepCurrentMode = false;
						slugMode = true;
                        noAC = (unitAC5Ammo <= 0);
                        noLBX = (unitLBX5Ammo <= 0);
						if (noAC && noLBX)
						{
							keepCurrentMode = true;
						}
						else if (noAC)
						{
							unitLBX5Ammo--;
							if (weapon.ShotsWhenFired == 1)
							{
								slugMode = false;
							}
							else
								keepCurrentMode = true;
						}
						else if (noLBX)
						{
							unitAC5Ammo--;
							if (weapon.ShotsWhenFired > 1)
							{
								slugMode = true;
							}
							else
								keepCurrentMode = true;
						}
						else
						{
							if (useLBX5)
							{
								unitLBX5Ammo--;
								if (weapon.ShotsWhenFired == 1)
								{
									slugMode = false;
								}
								else
									keepCurrentMode = true;
							}
							else
							{
								unitAC5Ammo--;
								if (weapon.ShotsWhenFired > 1)
								{
									slugMode = true;
								}
								else
									keepCurrentMode = true;
							}
						}
						if (!keepCurrentMode)
						{
							if (slugMode) {
								if (!Core.Settings.TabletopWeapons) {
									float damage = 45f;
									float instability = 5f;
									if (weapon.DamagePerShot == 7)
										damage = 50f;
									else if (weapon.DamagePerShot >= 8)
										damage = 55f;
									if (weapon.Instability() == 3)
										instability = 10f;
									else if (weapon.Instability() == 4)
										instability = 15f;
									else if (weapon.Instability() >= 6)
										instability = 20f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot * 5, 1, weapon.Instability() * 5, 0);
								}
							}
							else {
								if (!Core.Settings.TabletopWeapons) {
									float damage = 6f;
									float instability = 2f;
									if (weapon.DamagePerShot == 50)
										damage = 7f;
									else if (weapon.DamagePerShot >= 55)
										damage = 8f;
									if (weapon.Instability() == 10)
										instability = 3f;
									else if (weapon.Instability() == 15)
										instability = 4f;
									else if (weapon.Instability() >= 20)
										instability = 6f;
									ModifyLBXWeapon(weapon, damage, 10, instability, 10);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 5, 5, weapon.Instability() / 5, 5);
								}
							}
						}
						break;
					// LB10X repeats the same decision with its own tallies, useLBX10 and the LB10X
					// value tables.
					case WeaponSubType.LB10X:
						if (unitLBX10Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue LBX10 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB10X");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(LBX10))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitLBX10Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
						}
						if (unitAC10Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue AC10 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC10");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(AC10))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitAC10Ammo = ammoCount;
						}
		   				keepCurrentMode = false;
						slugMode = true;
                        noAC = (unitAC10Ammo <= 0);
                        noLBX = (unitLBX10Ammo <= 0);
						if (noAC && noLBX)
						{
							keepCurrentMode = true;
						}
						else if (noAC)
						{
							unitLBX10Ammo--;
							if (weapon.ShotsWhenFired == 1)
							{
								slugMode = false;
							}
							else
								keepCurrentMode = true;
						}
						else if (noLBX)
						{
							unitAC10Ammo--;
							if (weapon.ShotsWhenFired > 1)
							{
								slugMode = true;
							}
							else
								keepCurrentMode = true;
						}
						else
						{
							if (useLBX10)
							{
								unitLBX10Ammo--;
								if (weapon.ShotsWhenFired == 1)
								{
									slugMode = false;
								}
								else
									keepCurrentMode = true;
							}
							else
							{
								unitAC10Ammo--;
								if (weapon.ShotsWhenFired > 1)
								{
									slugMode = true;
								}
								else
									keepCurrentMode = true;
							}
						}
						if (!keepCurrentMode)
						{
							if (slugMode) {
								if (!Core.Settings.TabletopWeapons) {
									float damage = 60f;
									float instability = 10f;
									if (weapon.DamagePerShot == 10)
										damage = 65f;
									else if (weapon.DamagePerShot == 11)
										damage = 70f;
									else if (weapon.DamagePerShot >= 12)
										damage = 75f;
									if (weapon.Instability() == 5)
										instability = 20f;
									else if (weapon.Instability() >= 6)
										instability = 30f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot * 10, 1, weapon.Instability() * 10, 0);
								}
							}
							else {
								if (!Core.Settings.TabletopWeapons) {
									float damage = 9f;
									float instability = 4f;
									if (weapon.DamagePerShot == 65)
										damage = 10f;
									else if (weapon.DamagePerShot == 70)
										damage = 11f;
									else if (weapon.DamagePerShot >= 75)
										damage = 12f;
									if (weapon.Instability() == 20)
										instability = 5f;
									else if (weapon.Instability() >= 30)
										instability = 6f;
									ModifyLBXWeapon(weapon, damage, 8, instability, 8);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 10, 10, weapon.Instability() / 10, 10);
								}
							}
						}
						break;
					// LB20X repeats the same decision with its own tallies, useLBX20 and the LB20X
					// value tables.
					case WeaponSubType.LB20X:
						if (unitLBX20Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue LBX20 = AmmoCategoryEnumeration.GetAmmoCategoryByName("LB20X");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(LBX20))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitLBX20Ammo = ammoCount / weapon.weaponDef.VolleyDivisor;
						}
						if (unitAC20Ammo < 0)
						{
							int ammoCount = 0;
							AmmoCategoryValue AC20 = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC20");
							foreach (AmmunitionBox ammoBox in weapon.parent.ammoBoxes)
							{
								if (ammoBox.ammoCategoryValue.Equals(AC20))
								{
									ammoCount += ammoBox.CurrentAmmo;
								}
							}
							unitAC20Ammo = ammoCount;
						}
		   				keepCurrentMode = false;
						slugMode = true;
                        noAC = (unitAC20Ammo <= 0);
                        noLBX = (unitLBX20Ammo <= 0);
						if (noAC && noLBX)
						{
							keepCurrentMode = true;
						}
						else if (noAC)
						{
							unitLBX20Ammo--;
							if (weapon.ShotsWhenFired == 1)
							{
								slugMode = false;
							}
							else
								keepCurrentMode = true;
						}
						else if (noLBX)
						{
							unitAC20Ammo--;
							if (weapon.ShotsWhenFired > 1)
							{
								slugMode = true;
							}
							else
								keepCurrentMode = true;
						}
						else
						{
							if (useLBX20)
							{
								unitLBX20Ammo--;
								if (weapon.ShotsWhenFired == 1)
								{
									slugMode = false;
								}
								else
									keepCurrentMode = true;
							}
							else
							{
								unitAC20Ammo--;
								if (weapon.ShotsWhenFired > 1)
								{
									slugMode = true;
								}
								else
									keepCurrentMode = true;
							}
						}
						if (!keepCurrentMode)
						{
							if (slugMode) {
								if (!Core.Settings.TabletopWeapons) {
									float damage = 100f;
									float instability = 20f;
									if (weapon.DamagePerShot == 21)
										damage = 110f;
									else if (weapon.DamagePerShot >= 22)
										damage = 120f;
									if (weapon.Instability() == 11)
										instability = 30f;
									else if (weapon.Instability() >= 12)
										instability = 40f;
									ModifyLBXWeapon(weapon, damage, 1, instability, 0);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot * 20, 1, weapon.Instability() * 20, 0);
								}
							}
							else {
								if (!Core.Settings.TabletopWeapons) {
									float damage = 20f;
									float instability = 10f;
									if (weapon.DamagePerShot == 110)
										damage = 21f;
									else if (weapon.DamagePerShot >= 120)
										damage = 22f;
									if (weapon.Instability() == 30)
										instability = 11f;
									else if (weapon.Instability() >= 30)
										instability = 12f;
									ModifyLBXWeapon(weapon, damage, 6, instability, 6);
								}
								else {
									ModifyLBXWeapon(weapon, weapon.DamagePerShot / 20, 20, weapon.Instability() / 20, 20);
								}
							}
						}
						break;
				}
			}
		}

        /// <summary>
        /// Returns an LB weapon that is in slug mode to cluster mode, under whichever rule set is
        /// active. A weapon already in cluster mode, or of any other subtype, is left unchanged, so
        /// calling this more than once is harmless.
        /// </summary>
        public static void Cleanup(Weapon weapon)
		{
			switch (weapon.WeaponSubType)
			{
				case WeaponSubType.LB2X:
					// Uses the same LB2X slug-to-cluster values as MiddleMouseClick: 12 shots
					// under the table rule, or half the damage over 2 shots under the tabletop
					// rule.
					if (weapon.ShotsWhenFired == 1) {
						if (!Core.Settings.TabletopWeapons) {
							float damage = 3f;
							float instability = 1f;
							if (weapon.DamagePerShot == 35)
								damage = 4f;
							else if (weapon.DamagePerShot >= 40)
								damage = 5f;
							if (weapon.Instability() == 10)
								instability = 2f;
							else if (weapon.Instability() >= 15)
								instability = 3f;
							ModifyLBXWeapon(weapon, damage, 12, instability, 12);
						}
						else {
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 2, 2, weapon.Instability() / 2, 2);
						}
					}
					break;
				case WeaponSubType.LB5X:
					// LB5X returns to 10 shots under the table rule, or to one fifth of the damage
					// over 5 shots under the tabletop rule.
					if (weapon.ShotsWhenFired == 1) {
						if (!Core.Settings.TabletopWeapons) {
							float damage = 6f;
							float instability = 2f;
							if (weapon.DamagePerShot == 50)
								damage = 7f;
							else if (weapon.DamagePerShot >= 55)
								damage = 8f;
							if (weapon.Instability() == 10)
								instability = 3f;
							else if (weapon.Instability() == 15)
								instability = 4f;
							else if (weapon.Instability() >= 20)
								instability = 6f;
							ModifyLBXWeapon(weapon, damage, 10, instability, 10);
						}
						else {
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 5, 5, weapon.Instability() / 5, 5);
						}
					}
					break;
				case WeaponSubType.LB10X:
					// LB10X returns to 8 shots under the table rule, or to one tenth of the damage
					// over 10 shots under the tabletop rule.
					if (weapon.ShotsWhenFired == 1) {
						if (!Core.Settings.TabletopWeapons) {
							float damage = 9f;
							float instability = 4f;
							if (weapon.DamagePerShot == 65)
								damage = 10f;
							else if (weapon.DamagePerShot == 70)
								damage = 11f;
							else if (weapon.DamagePerShot >= 75)
								damage = 12f;
							if (weapon.Instability() == 20)
								instability = 5f;
							else if (weapon.Instability() >= 30)
								instability = 6f;
							ModifyLBXWeapon(weapon, damage, 8, instability, 8);
						}
						else {
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 10, 10, weapon.Instability() / 10, 10);
						}
					}
					break;
				case WeaponSubType.LB20X:
					// LB20X returns to 6 shots under the table rule, or to one twentieth of the
					// damage over 20 shots under the tabletop rule.
					if (weapon.ShotsWhenFired == 1) {
						if (!Core.Settings.TabletopWeapons) {
							float damage = 20f;
							float instability = 10f;
							if (weapon.DamagePerShot == 110)
								damage = 21f;
							else if (weapon.DamagePerShot >= 120)
								damage = 22f;
							if (weapon.Instability() == 30)
								instability = 11f;
							else if (weapon.Instability() >= 30)
								instability = 12f;
							ModifyLBXWeapon(weapon, damage, 6, instability, 6);
						}
						else {
							ModifyLBXWeapon(weapon, weapon.DamagePerShot / 20, 20, weapon.Instability() / 20, 20);
						}
					}
					break;
			}
		}
	}
}
