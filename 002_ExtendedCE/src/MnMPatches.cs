/*
 * Patches game methods so the AC, LB, SRM/ATM and RAC weapon subtypes can switch ammunition or
 * firing mode, and keeps combat, the HUD, the AI and the mech lab consistent with those modes. A
 * player's middle click, or shift plus left click, on a weapon slot calls the matching MnM helper
 * class, then refreshes the slot through the replaced RefreshDisplayedWeapon, which appends a mode
 * tag such as [AP] or [INF]. The AmmoCategoryValue postfix makes a weapon report the ammo category
 * of its current mode. AI teams get hooks at turn start and after an attack order is built, and
 * finished contracts reset every mech's weapons to their default mode. Mech lab ammo validation is
 * replaced with one that accepts alternate ammo IDs, and a destroyed, well-filled Inferno box adds
 * heat to its mech.
 */
using HarmonyLib;
using BattleTech;
using System;
using System.Collections.Generic;
using System.Linq;
using BattleTech.Data;
using BattleTech.UI;
using BattleTech.UI.TMProWrapper;
using Localize;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Extended_CE.Munitions_n_Modes;

namespace Extended_CE
{
    /// <summary>
    /// Holds only nested static classes; each supplies a Harmony Prefix or Postfix whose parameters
    /// (__instance, __result, ___field) follow Harmony's injection naming.
    /// </summary>
    class MnMPatches
    {
        // AmmunitionBox_DamageComponent_Patch Handles Inferno Ammo explosions
        public static class AmmunitionBox_DamageComponent_Patch
        {
            /// <summary>
            /// As a prefix this runs before the game's DamageComponent, so the CurrentAmmo stat
            /// read here is the count the box held before the original method handles the damage.
            /// </summary>
            public static void Prefix(AmmunitionBox __instance, WeaponHitInfo hitInfo, ComponentDamageLevel damageLevel, bool applyEffects)
            {
                // Only a destruction that applies effects, on a box whose def can explode, is
                // considered; other damage levels and non-exploding boxes pass straight through.
                if (applyEffects && damageLevel == ComponentDamageLevel.Destroyed && __instance.componentDef.CanExplode)
                {
                    // Boxes on anything other than a Mech get no extra heat, since AddExternalHeat
                    // is a Mech method.
                    Mech mech = __instance.parent as Mech;
                    if (mech != null)
                    {
                        int currentAmmo = __instance.StatCollection.GetValue<int>("CurrentAmmo");
                        int maxAmmo = __instance.ammunitionBoxDef.Capacity;
                        // Note that Inferno Ammo explodes at 50% capacity
                        if ((float)currentAmmo / (float)maxAmmo >= 0.5f && __instance.ammoDef.Description.Id == "Ammunition_SRMInferno")
                        {
                            // Heat scales with the rounds left: a box with 8 rounds adds 8 * 6 =
                            // 48 external heat.
                            mech.AddExternalHeat("Inferno Ammo Explosion", currentAmmo * 6);
                            AttackDirector.AttackSequence attackSequence = __instance.parent.Combat.AttackDirector.GetAttackSequence(hitInfo.attackSequenceId);
                            // Flags the current attack sequence so it records that heat damage was
                            // dealt to the box's parent; if no sequence matches
                            // hitInfo.attackSequenceId, the heat is still added but nothing is
                            // flagged.
                            if (attackSequence != null) attackSequence.FlagAttackDidHeatDamage(__instance.parent.GUID);
                        }
                    }
                }
            }
        }

        //Handles Mode Change While Holding Shift and Pressing MiddleMouseButton or MouseButton1(left button)
        public static class CombatHUDWeaponSlot_OnPointerUp_Patch
        {
            /// <summary>
            /// The return value decides whether the game's own OnPointerUp still runs, so a mode
            /// switch and the normal slot toggle can happen on the same click unless shift is held.
            /// </summary>
            public static bool Prefix(CombatHUDWeaponSlot __instance, CombatGameState ___Combat, PointerEventData eventData)
            {
                // HUD is a private field on the slot, read through Traverse; it supplies the
                // sounds and the OnWeaponModified notification below.
                CombatHUD hud = Traverse.Create(__instance).Field("HUD").GetValue<CombatHUD>();
                bool shiftHeld = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                // Modes can only change while no attack sequence is running; during one the click
                // only plays the cancel sound.
                if (___Combat.StackManager.GetAnyAttackSequence() == null)
                {
                    // Melee and DFA slots have no switchable weapon, so they are skipped without
                    // any sound.
                    if (__instance.weaponSlotType != CombatHUDWeaponSlot.WeaponSlotType.Melee && __instance.weaponSlotType != CombatHUDWeaponSlot.WeaponSlotType.DFA)
                    {
                        // && binds tighter than ||, so this reads as a middle click alone, or a
                        // left click with shift held.
                        if (eventData.button == PointerEventData.InputButton.Middle || eventData.button == PointerEventData.InputButton.Left && shiftHeld)
                        {
                            bool success = false;
                            // Each family's helper changes the weapon's mode; success stays false
                            // for subtypes not listed and for Streak SRMs, so those clicks give no
                            // sound or refresh.
                            switch (__instance.DisplayedWeapon.WeaponSubType)
                            {
                                case WeaponSubType.AC2:
                                case WeaponSubType.AC5:
                                case WeaponSubType.AC10:
                                case WeaponSubType.AC20:
                                    MnMAutocannon.MiddleMouseClick(__instance.DisplayedWeapon);
                                    success = true;
                                    break;
                                case WeaponSubType.LB2X:
                                case WeaponSubType.LB5X:
                                case WeaponSubType.LB10X:
                                case WeaponSubType.LB20X:
                                    MnMLBX.MiddleMouseClick(__instance.DisplayedWeapon);
                                    success = true;
                                    break;
                                case WeaponSubType.SRM2:
                                case WeaponSubType.SRM4:
                                case WeaponSubType.SRM6:
                                    // ATM launchers share the SRM subtypes, so the component tag
                                    // is checked before the Streak exclusion; ATMs cycle through
                                    // their own ammo.
                                    if (__instance.DisplayedWeapon.weaponDef.ComponentTags.Contains("component_atm"))
                                    {
                                        // Clicks pass ATMAmmo.Unset, while the contract reset
                                        // below passes ATMAmmo.Standard, so the helper receives
                                        // different requests from the two call sites.
                                        MnMATM.SwitchATMAmmo(__instance.DisplayedWeapon, MnMATM.ATMAmmo.Unset);
                                        success = true;
                                    }
                                    else if (!__instance.DisplayedWeapon.weaponDef.ComponentTags.Contains("component_streak"))
                                    {
                                        MnMSRM.SwitchSRMAmmo(__instance.DisplayedWeapon);
                                        success = true;
                                    }
                                    break;
                                case WeaponSubType.RAC2:
                                case WeaponSubType.RAC5:
                                case WeaponSubType.RAC10:
                                case WeaponSubType.RAC20:
                                    // The mode argument here is 0; the contract reset passes 99,
                                    // and these are the only two values this file sends.
                                    MnMRapidFire.SwitchRapidFireACMode(__instance.DisplayedWeapon, 0);
                                    success = true;
                                    break;
                            }
                            if (success)
                            {
                                hud.PlayAudioEvent(AudioEventList_ui.ui_generic_select);
                                // OnWeaponModified lets the HUD react to the changed weapon before
                                // the slot text is rebuilt.
                                hud.OnWeaponModified();
                                //Disable recalculation of hit chance
                                __instance.RefreshDisplayedWeapon(null);
                            }
                        }
                    }
                }
                else
                {
                    hud.PlayAudioEvent(AudioEventList_ui.cmd_icon_cancel);
                }
                // With shift held the original handler is skipped, so shift plus left click only
                // switches mode; without shift the original still runs, including after a middle
                // click.
                return !shiftHeld;
            }
        }

        //Handles Inserting Tracer Salvo
        public static class AITeam_TurnActorProcessActivation_Patch
        {
            /// <summary>
            /// Runs before the AI team processes an actor's activation, calling each weapon
            /// family's turn-start hook in a fixed order: autocannon, rapid fire, LB, SRM, then
            /// ATM.
            /// </summary>
            public static void Prefix(AITeam __instance)
            {
                MnMAutocannon.AITurnStart(__instance);
                MnMRapidFire.AITurnStart(__instance);
                MnMLBX.AITurnStart(__instance);
                MnMSRM.AITurnStart(__instance);
                MnMATM.AITurnStart(__instance);
            }
        }

        //Handles AI Choices Before Shooting.
        public static class AttackEvaluator_MakeAttackOrder_Patch
        {
            /// <summary>
            /// Runs after the game builds an attack order, so the AI's weapon modes are set for the
            /// shot about to be made.
            /// </summary>
            public static void Postfix(AbstractActor unit, BehaviorTreeResults __result)
            {
                // Results still in the Ready state are left alone; only other states carrying an
                // AttackOrderInfo reach the mode choosers.
                if (__result.nodeState == BehaviorNodeState.Ready) return;
                AttackOrderInfo attackOrderInfo = __result.orderInfo as AttackOrderInfo;
                if (attackOrderInfo != null)
                {
                    MnMAutocannon.AIChooseModeOnShoot(unit, attackOrderInfo);
                    MnMLBX.AIChooseModeOnShoot(unit, attackOrderInfo);
                    MnMSRM.AIChooseModeOnShoot(unit, attackOrderInfo);
                    // The ATM chooser takes only the order info, unlike the other three, which
                    // also receive the unit.
                    MnMATM.AIChooseModeOnShoot(attackOrderInfo);
                }
            }
        }

        //Handles Resetting the Weapons When Contract Completes
        public static class Contract_CompleteContract_Patch
        {
            /// <summary>
            /// Prefix on contract completion; nothing is reset unless the contract's State is
            /// already Complete when the method is entered.
            /// </summary>
            public static void Prefix(Contract __instance)
            {
                if (__instance.State == Contract.ContractState.Complete)
                {
                    CombatGameState combat = __instance.BattleTechGame.Combat;
                    // Walks every mech in the combat state, not only the player's, so enemy and
                    // allied weapons are reset too.
                    List<Mech> allMechs = combat.AllMechs;
                    for (int i = 0; i < allMechs.Count; i++)
                    {
                        Mech mech = allMechs[i];
                        foreach (Weapon weapon in mech.Weapons)
                        {
                            switch (weapon.WeaponSubType)
                            {
                                case WeaponSubType.AC2:
                                case WeaponSubType.AC5:
                                case WeaponSubType.AC10:
                                case WeaponSubType.AC20:
                                    // Autocannons go back to Standard ammo explicitly.
                                    MnMAutocannon.SwitchAmmo(weapon, MnMAutocannon.ACAmmo.Standard);
                                    break;
                                case WeaponSubType.LB2X:
                                case WeaponSubType.LB5X:
                                case WeaponSubType.LB10X:
                                case WeaponSubType.LB20X:
                                    MnMLBX.Cleanup(weapon);
                                    break;
                                case WeaponSubType.SRM2:
                                case WeaponSubType.SRM4:
                                case WeaponSubType.SRM6:
                                    if (weapon.weaponDef.ComponentTags.Contains("component_atm"))
                                        MnMATM.SwitchATMAmmo(weapon, MnMATM.ATMAmmo.Standard);
                                    else if (!weapon.weaponDef.ComponentTags.Contains("component_streak") && weapon.HeatDamagePerShot > 0)
                                        MnMSRM.SwitchSRMAmmo(weapon);
                                    break;
                                case WeaponSubType.RAC2:
                                case WeaponSubType.RAC5:
                                case WeaponSubType.RAC10:
                                case WeaponSubType.RAC20:
                                    // RACs get mode value 99, compared with 0 on a player click.
                                    MnMRapidFire.SwitchRapidFireACMode(weapon, 99);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        //Gets AmmoCategoryValue if weapon applies.
        public static class Weapon_AmmoCategoryValue_Patch
        {
            /// <summary>
            /// Postfix that overrides the ammo category the game computed, so ammo lookups and
            /// displays follow the weapon's current mode; cases that assign nothing keep the
            /// original result.
            /// </summary>
            public static void Postfix(Weapon __instance, ref AmmoCategoryValue __result)
            {
                switch (__instance.WeaponSubType)
                {
                    case WeaponSubType.AC2:
                        // Standard AC ammo matches no case here, so the weapon keeps its normal
                        // category; the other three map to names built as subtype plus mode, such
                        // as AC2Tracer.
                        switch (MnMAutocannon.CurrentAmmo(__instance))
                        {
                            case MnMAutocannon.ACAmmo.Tracer:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC2Tracer");
                                break;
                            case MnMAutocannon.ACAmmo.Precision:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC2Precision");
                                break;
                            case MnMAutocannon.ACAmmo.AP:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC2AP");
                                break;
                        }
                        return;
                    case WeaponSubType.AC5:
                        switch (MnMAutocannon.CurrentAmmo(__instance))
                        {
                            case MnMAutocannon.ACAmmo.Tracer:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC5Tracer");
                                break;
                            case MnMAutocannon.ACAmmo.Precision:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC5Precision");
                                break;
                            case MnMAutocannon.ACAmmo.AP:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC5AP");
                                break;
                        }
                        return;
                    case WeaponSubType.AC10:
                        switch (MnMAutocannon.CurrentAmmo(__instance))
                        {
                            case MnMAutocannon.ACAmmo.Tracer:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC10Tracer");
                                break;
                            case MnMAutocannon.ACAmmo.Precision:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC10Precision");
                                break;
                            case MnMAutocannon.ACAmmo.AP:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC10AP");
                                break;
                        }
                        return;
                    case WeaponSubType.AC20:
                        switch (MnMAutocannon.CurrentAmmo(__instance))
                        {
                            case MnMAutocannon.ACAmmo.Tracer:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC20Tracer");
                                break;
                            case MnMAutocannon.ACAmmo.Precision:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC20Precision");
                                break;
                            case MnMAutocannon.ACAmmo.AP:
                                __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC20AP");
                                break;
                        }
                        return;
                    case WeaponSubType.LB2X:
                        // An LB weapon firing one shot reports the plain AC category of its size,
                        // e.g. LB10X with ShotsWhenFired 1 becomes AC10; with more shots the
                        // original category stays.
                        if (__instance.ShotsWhenFired == 1) __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC2");
                        return;
                    case WeaponSubType.LB5X:
                        if (__instance.ShotsWhenFired == 1) __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC5");
                        return;
                    case WeaponSubType.LB10X:
                        if (__instance.ShotsWhenFired == 1) __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC10");
                        return;
                    case WeaponSubType.LB20X:
                        if (__instance.ShotsWhenFired == 1) __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("AC20");
                        return;

                    case WeaponSubType.SRM2:
                    case WeaponSubType.SRM4:
                    case WeaponSubType.SRM6:
                        // ATM launchers map each ATM mode to its own category; any other ATMAmmo
                        // value, such as Unset, leaves the original result.
                        if (__instance.weaponDef.ComponentTags.Contains("component_atm"))
                        {
                            switch (MnMATM.CurrentAmmo(__instance))
                            {
                                case MnMATM.ATMAmmo.Standard:
                                    __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("ATM");
                                    break;
                                case MnMATM.ATMAmmo.ER:
                                    __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("ATM_ER");
                                    break;
                                case MnMATM.ATMAmmo.HE:
                                    __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("ATM_HE");
                                    break;
                            }
                        }
                        else
                        {
                            // A non-ATM SRM with heat damage reports SRMInferno; Streak SRMs fall
                            // here too and keep their category while HeatDamagePerShot is 0.
                            if (__instance.HeatDamagePerShot > 0) __result = AmmoCategoryEnumeration.GetAmmoCategoryByName("SRMInferno");
                        }
                        return;
                }
            }
        }

        /// <summary>
        /// Replaces the game's ammo validation: it lists the ammo IDs that weapons need and the IDs
        /// that boxes supply, then reports missing or extra ammo, letting some IDs stand in for
        /// others.
        /// </summary>
        public static class MechValidationRules_ValidateMechHasAppropriateAmmo_Patch
        {
            /// <summary>
            /// Always returns false, so the game's own ValidateMechHasAppropriateAmmo never runs
            /// and only the errors added here are reported.
            /// </summary>
            public static bool Prefix(MechValidationRules __instance, DataManager dataManager, MechDef mechDef, MechValidationLevel validationLevel, WorkOrderEntry_MechLab baseWorkOrder, ref Dictionary<MechValidationType, List<Text>> errorMessages)
            {
                // Both lists hold ammo category IDs without duplicates; the weapon list is
                // deduplicated with Contains and the box list with Any.
                List<long> ammoTypes = new List<long>();
                List<long> ammoServed = new List<long>();

                for (int index = 0; index < mechDef.Inventory.Length; ++index)
                {
                    MechComponentRef mechComponentRef = mechDef.Inventory[index];
                    // RefreshComponentDef is called first so Def and ComponentDefType reflect the
                    // current definition before the type checks.
                    mechComponentRef.RefreshComponentDef();
                    if (mechComponentRef.ComponentDefType == ComponentType.Weapon)
                    {
                        // Weapons count when functional, non-functional or under maintenance, so a
                        // damaged but not destroyed weapon still demands ammo.
                        if ((mechComponentRef.DamageLevel == ComponentDamageLevel.Functional
                             || mechComponentRef.DamageLevel == ComponentDamageLevel.NonFunctional)
                            || MechValidationRules.MechComponentUnderMaintenance(mechComponentRef, validationLevel, baseWorkOrder))
                        {
                            WeaponDef weaponDef = (WeaponDef)mechComponentRef.Def;
                            // Weapons without an ammo category or with internal ammo need no box
                            // and are left out.
                            if (!weaponDef.AmmoCategoryValue.Is_NotSet && !weaponDef.AmmoCategoryValue.UsesInternalAmmo && !ammoTypes.Contains(weaponDef.AmmoCategoryValue.AmmoCategoryID))
                            {
                                ammoTypes.Add(weaponDef.AmmoCategoryValue.AmmoCategoryID);
                            }
                        }
                    }
                    else if (mechComponentRef.ComponentDefType == ComponentType.AmmunitionBox
                             && (mechComponentRef.DamageLevel == ComponentDamageLevel.Functional
                                 || MechValidationRules.MechComponentUnderMaintenance(mechComponentRef, validationLevel, baseWorkOrder)))
                    {
                        AmmunitionBoxDef ammoBoxDef = (AmmunitionBoxDef)mechComponentRef.Def;
                        // refreshAmmo loads the box's ammo def through the data manager before its
                        // category ID is read.
                        ammoBoxDef.refreshAmmo(dataManager);
                        if (!ammoServed.Any(x => x == ammoBoxDef.Ammo.AmmoCategoryValue.AmmoCategoryID))
                        {
                            ammoServed.Add(ammoBoxDef.Ammo.AmmoCategoryValue.AmmoCategoryID);
                        }
                    }
                }
                // AddErrorMessage is a private static method on MechValidationRules, so it is
                // found by reflection and invoked with a null target, passing the errorMessages
                // dictionary as its first argument.
                var addErrorMessage = typeof(MechValidationRules).GetMethod("AddErrorMessage", BindingFlags.Static | BindingFlags.NonPublic);
                foreach (long ammoType in ammoTypes)
                {
                    //Verified List of Ammo Types have the following IDs matching the list order
                    AmmoCategoryValue ammoCategoryValue = AmmoCategoryEnumeration.GetAmmoCategoryByID((int)ammoType);
                    // Weapons whose own ID is served need nothing more; the branches below list
                    // the alternate box IDs each weapon ID accepts.
                    if (!ammoServed.Any(x => x == ammoType))
                    {
                        // IDs 1 to 4 are also satisfied by boxes at +35, +39 or +43; for example,
                        // ID 3 accepts a box with ID 38, 42 or 46.
                        if (ammoType >= 1 && ammoType <= 4)
                        {
                            if (!ammoServed.Any(x => x == ammoType + 35)
                                && !ammoServed.Any(x => x == ammoType + 39)
                                && !ammoServed.Any(x => x == ammoType + 43))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.MissingAmmo, new Text("MISSING AMMO: This 'Mech does not have an undamaged {0} Ammo Bin", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType == 30)
                        {
                            // RAC2 Also accept RAC5, since both use the same ammo
                            if (!ammoServed.Any(x => x == 31) && !ammoServed.Any(x => x == 32))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.MissingAmmo, new Text("MISSING AMMO: This 'Mech does not have an undamaged {0} Ammo Bin", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType >= 11 && ammoType <= 14)
                        {
                            if (!ammoServed.Any(x => x == ammoType - 10))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.MissingAmmo, new Text("MISSING AMMO: This 'Mech does not have an undamaged {0} Ammo Bin", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType == 6)
                        {
                            //We can still fire ATM Without ATM Ammo
                            //only SRM2 Matters for Validation Since All ATMs have 2 ammo per ton.
                            if (!ammoServed.Any(x => x == 15))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.MissingAmmo, new Text("MISSING AMMO: This 'Mech does not have an undamaged {0} Ammo Bin", ammoCategoryValue.Name) });
                            }
                        }
                        else
                        {
                            //For gauss, ammo is 1:1, so should be fine.
                            addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.MissingAmmo, new Text("MISSING AMMO: This 'Mech does not have an undamaged {0} Ammo Bin", ammoCategoryValue.Name) });
                        }
                    }
                }
                // The second pass mirrors the first: a box is unusable only if no weapon needs its
                // ID directly or through the matching substitution.
                foreach (long ammoType in ammoServed)
                {
                    AmmoCategoryValue ammoCategoryValue = AmmoCategoryEnumeration.GetAmmoCategoryByID((int)ammoType);
                    if (!ammoTypes.Any(x => x == ammoType))
                    {
                        // Boxes 36 to 39 serve weapon IDs 1 to 4 (ID minus 35), matching the +35
                        // accepted above; e.g. box 37 is fine when weapon 2 is fitted.
                        if (ammoType >= 36 && ammoType <= 39)
                        {
                            if (!ammoTypes.Any(x => x == ammoType - 35))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.ExtraAmmo, new Text("EXTRA AMMO: This 'Mech carries unusable {0} Ammo", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType >= 40 && ammoType <= 43)
                        {
                            if (!ammoTypes.Any(x => x == ammoType - 39))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.ExtraAmmo, new Text("EXTRA AMMO: This 'Mech carries unusable {0} Ammo", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType >= 44 && ammoType <= 47)
                        {
                            if (!ammoTypes.Any(x => x == ammoType - 43))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.ExtraAmmo, new Text("EXTRA AMMO: This 'Mech carries unusable {0} Ammo", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType == 31 || ammoType == 32)
                        {
                            //Only RAC2 Calls for RAC5 Ammo
                            if (!ammoTypes.Any(x => x == 30))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.ExtraAmmo, new Text("EXTRA AMMO: This 'Mech carries unusable {0} Ammo", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType >= 1 && ammoType <= 4)
                        {
                            if (!ammoTypes.Any(x => x == ammoType + 10))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.ExtraAmmo, new Text("EXTRA AMMO: This 'Mech carries unusable {0} Ammo", ammoCategoryValue.Name) });
                            }
                        }
                        else if (ammoType == 15)
                        {
                            //Only consider SRM2 for ERSRM
                            if (!ammoTypes.Any(x => x == 6))
                            {
                                addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.ExtraAmmo, new Text("EXTRA AMMO: This 'Mech carries unusable {0} Ammo", ammoCategoryValue.Name) });
                            }
                        }
                        else
                        {
                            //For gauss, ammo is 1:1, so should be fine.
                            addErrorMessage.Invoke(null, new object[] { errorMessages, MechValidationType.ExtraAmmo, new Text("EXTRA AMMO: This 'Mech carries unusable {0} Ammo", ammoCategoryValue.Name) });
                        }
                    }
                }
                return false;
            }
        }

        //Adds Mode Switching Display next to weapon in the HUD.
        public static class CombatHUDWeaponSlot_RefreshDisplayedWeapon_Patch
        {
            /// <summary>
            /// Replaces the slot refresh entirely and always returns false, so the original never
            /// runs; private fields arrive through Harmony's triple-underscore parameters, and
            /// displayedDamage and displayedHeat are written back by ref.
            /// </summary>
            public static bool Prefix(CombatHUDWeaponSlot __instance, Weapon ___displayedWeapon, CombatHUD ___HUD, ref int ___displayedDamage, ref int ___displayedHeat, ICombatant target = null, int? evasivePipOverride = null, bool jumping = false, bool sprinting = false)
            {
                if (___displayedWeapon != null)
                {
                    // With no selected actor the method returns at once, leaving the slot text and
                    // hit chance unchanged.
                    if (___HUD.SelectedActor == null)
                    {
                        return false;
                    }
                    if (__instance.weaponSlotType == CombatHUDWeaponSlot.WeaponSlotType.Melee)
                    {
                        // Melee and DFA slots use the class's private update methods through
                        // Traverse and skip the ranged text below, but still reach the hit chance
                        // and tooltip steps.
                        Traverse.Create(__instance).Method("UpdateMeleeWeapon").GetValue();
                    }
                    else if (__instance.weaponSlotType == CombatHUDWeaponSlot.WeaponSlotType.DFA)
                    {
                        Traverse.Create(__instance).Method("UpdateDFAWeapon").GetValue();
                    }
                    else
                    {
                        if (!___displayedWeapon.HasAmmo)
                        {
                            // A weapon with no ammo left is disabled here, so the toggle state set
                            // further down shows it as off.
                            ___displayedWeapon.DisableWeapon();
                        }
                        // The name is set fresh before any tag is appended, so repeated refreshes
                        // don't stack tags.
                        __instance.WeaponText.SetText(___displayedWeapon.UIName, Array.Empty<object>());
                        switch (___displayedWeapon.WeaponSubType)
                        {
                            case WeaponSubType.AC2:
                            case WeaponSubType.AC5:
                            case WeaponSubType.AC10:
                            case WeaponSubType.AC20:
                                // Standard AC ammo gets no tag; the other modes add [T], [AP] or
                                // [P].
                                switch (MnMAutocannon.CurrentAmmo(___displayedWeapon))
                                {
                                    case MnMAutocannon.ACAmmo.Tracer:
                                        __instance.WeaponText.AppendTextAndRefresh(" [T]", Array.Empty<object>());
                                        break;
                                    case MnMAutocannon.ACAmmo.AP:
                                        __instance.WeaponText.AppendTextAndRefresh(" [AP]", Array.Empty<object>());
                                        break;
                                    case MnMAutocannon.ACAmmo.Precision:
                                        __instance.WeaponText.AppendTextAndRefresh(" [P]", Array.Empty<object>());
                                        break;
                                }
                                break;
                            case WeaponSubType.RAC2:
                            case WeaponSubType.RAC5:
                            case WeaponSubType.RAC10:
                            case WeaponSubType.RAC20:
                                // The tag shows the shot count, e.g. ShotsWhenFired 4 gives "
                                // [RF4]"; a single shot gets no tag.
                                if (___displayedWeapon.ShotsWhenFired > 1) __instance.WeaponText.AppendTextAndRefresh(" [RF" + (___displayedWeapon.ShotsWhenFired).ToString() + "]", Array.Empty<object>());
                                break;
                            case WeaponSubType.LB2X:
                            case WeaponSubType.LB5X:
                            case WeaponSubType.LB10X:
                            case WeaponSubType.LB20X:
                                // Single-shot LB weapons are tagged [SS], matching the plain AC
                                // category reported by the AmmoCategoryValue patch; any other shot
                                // count is tagged [C].
                                if (___displayedWeapon.ShotsWhenFired == 1) __instance.WeaponText.AppendTextAndRefresh(" [SS]", Array.Empty<object>());
                                else __instance.WeaponText.AppendTextAndRefresh(" [C]", Array.Empty<object>());
                                break;
                            case WeaponSubType.SRM2:
                            case WeaponSubType.SRM4:
                            case WeaponSubType.SRM6:
                                if (__instance.DisplayedWeapon.weaponDef.ComponentTags.Contains("component_atm"))
                                {
                                    // Any ATM mode other than Standard, ER or HE, such as Unset,
                                    // adds no tag.
                                    switch (MnMATM.CurrentAmmo(___displayedWeapon))
                                    {
                                        case MnMATM.ATMAmmo.Standard:
                                            __instance.WeaponText.AppendTextAndRefresh(" [S]", Array.Empty<object>());
                                            break;
                                        case MnMATM.ATMAmmo.ER:
                                            __instance.WeaponText.AppendTextAndRefresh(" [ER]", Array.Empty<object>());
                                            break;
                                        case MnMATM.ATMAmmo.HE:
                                            __instance.WeaponText.AppendTextAndRefresh(" [HE]", Array.Empty<object>());
                                            break;
                                    }
                                }
                                else
                                {
                                    //Using Heat Damage Per Shot since Inferno Ammo is still Standard SRM(heatDamage = 0)
                                    if (___displayedWeapon.HeatDamagePerShot > 0) __instance.WeaponText.AppendTextAndRefresh(" [INF]", Array.Empty<object>());
                                }
                                break;
                        }
                        int volleyDivisor = 1;
                        // The divisor defaults to 1 and a stored value of 0 or less is ignored,
                        // avoiding a division by zero; with 30 rounds and a divisor of 5 the slot
                        // shows 6.
                        if (___displayedWeapon.StatCollection.GetValue<int>("VolleyDivisor") > 0)
                        {
                            volleyDivisor = ___displayedWeapon.StatCollection.GetValue<int>("VolleyDivisor");
                        }
                        // Weapons without an ammo category show "--" instead of a count.
                        __instance.AmmoText.SetText(___displayedWeapon.AmmoCategoryValue.Is_NotSet ? "--" : (___displayedWeapon.CurrentAmmo / volleyDivisor).ToString(), Array.Empty<object>());
                        __instance.ToggleButton.isChecked = (___displayedWeapon.IsEnabled && !___displayedWeapon.IsDisabled);
                        // COIL damage is taken from evasive pips only when a pip override is
                        // supplied, the weapon is a COIL, the state is not FireMorale, and the
                        // unit either moved this round in a firing-consuming state or is in a jump
                        // move.
                        if (((___HUD.SelectionHandler.ActiveState.ConsumesFiring && ___displayedWeapon.parent.HasMovedThisRound)
                             || ___HUD.SelectionHandler.ActiveState.SelectionType == SelectionType.JumpMove)
                         && ___HUD.SelectionHandler.ActiveState.SelectionType != SelectionType.FireMorale
                         && ___displayedWeapon.Type == WeaponType.COIL
                         && evasivePipOverride != null)
                        {
                            ___displayedDamage = (int)___displayedWeapon.GetCOILDamageFromEvasivePips((int)evasivePipOverride, jumping, sprinting);
                            // Projected COIL heat is derived from the damage just computed, so the
                            // two lines must stay in this order.
                            ___displayedHeat = (int)___displayedWeapon.GetProjectedCOILHeat(___displayedDamage);
                        }
                        else
                        {
                            ___displayedDamage = (int)___displayedWeapon.DamagePerShotAdjusted();
                            ___displayedHeat = (int)___displayedWeapon.HeatGenerated;
                        }
                        int damageVariance = ___displayedWeapon.DamageVariance;
                        // A positive variance shows a range, e.g. damage 10 with variance 3 gives
                        // "7-13"; otherwise the single number is shown.
                        string text = damageVariance > 0 ? string.Format("{0}-{1}", ___displayedDamage - damageVariance, ___displayedDamage + damageVariance) : string.Format("{0}", ___displayedDamage);
                        // Heat and structure damage are added only above 0.01 and rounded to whole
                        // numbers, each wrapping the text built so far with the weapon panel's
                        // format string.
                        if (___displayedWeapon.HeatDamagePerShot > 0.01f)
                        {
                            text = string.Format(___HUD.WeaponPanel.HeatFormatString, text, Mathf.RoundToInt(___displayedWeapon.HeatDamagePerShot));
                        }
                        if (___displayedWeapon.StructureDamagePerShot > 0.01f)
                        {
                            text = string.Format(___HUD.WeaponPanel.StructureFormatString, text, Mathf.RoundToInt(___displayedWeapon.StructureDamagePerShot));
                        }
                        if (___displayedWeapon.ShotsWhenFired > 1)
                        {
                            //Mutiple Shots With Multi-shot indicator [x#]
                            text = $"{text} <size=75%>(x{___displayedWeapon.ShotsWhenFired})";
                        }
                        // The final string may carry heat, structure and multi-shot parts, e.g.
                        // "10 <size=75%>(x4)" for four shots of 10 damage.
                        __instance.DamageText.SetText(text, Array.Empty<object>());
                    }
                    // Hit chance is always recalculated, with the given target or null, for
                    // ranged, melee and DFA slots alike.
                    if (target != null)
                    {
                        __instance.SetHitChance(target);
                    }
                    else
                    {
                        __instance.SetHitChance(null);
                    }
                    // Tooltip strings are regenerated last, through the private
                    // GenerateToolTipStrings, after all text above has been updated.
                    Traverse.Create(__instance).Method("GenerateToolTipStrings").GetValue();
                }
                return false;
            }
        }
    }
}
