/*
 * Checks the BEXTimeline part against the stub game. Each test builds a campaign, contract, team
 * or UI panel by hand, calls the game method under test and reads back what changed. Campaign
 * stores its SimGameState in the shared UnityGameInstance, and Start clears it, so a test must
 * call Campaign before any contract that needs a date or current system. Contract and Targets turn
 * the factions passed in into the factions the teams hold after BeginRequestResources. Targets
 * repeats one draw fifty times to gather every faction the pick gave.
 */
using BattleTech;
using BattleTech.Framework;
using BattleTech.UI;
using BattleTech.UI.TMProWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BEXTimelineTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins with a fresh Start from
        /// the BEXTimeline folder and no campaign running.
        /// </summary>
        public BEXTimelineTests()
        {
            Start(Mods.Folder("BEXTimeline"));
        }

        /// <summary>
        /// Starts the part from the folder; a contract set up with no campaign running then drops
        /// the unit settings an earlier test left cached, so they are read from this folder.
        /// </summary>
        private static void Start(string folder)
        {
            Mods.Unpatch("BEX.BattleTech.BEXTimeline");
            // Init takes the folder and the settings text; MissingUnitSettingsIsLogged calls Start
            // again with an empty temporary folder instead.
            BEXTimeline.Core.Init(folder, Mods.Settings("BEXTimeline").ToString());
            UnityGameInstance.BattleTechGame.Simulation = null;
            new Contract().BeginRequestResources();
        }

        private static Team Team(bool real, int id, string name, Team team = null)
        {
            // Reuses a team passed in, so a subclass such as AITeam can be given. Only its faction
            // is replaced, with one whose realness, ID and display name are set.
            team = team ?? new Team();
            team.FactionValue = new FactionValue { IsRealFaction = real, ID = id, FactionDef = new FactionDef { Name = name } };
            return team;
        }

        private static string Banner(bool enemy, Team team, bool suppressed = false)
        {
            // A new banner is built for each call, so ShownText stays null unless the notify call
            // reaches the point that sets text. Both suppression flags take the same value, so one
            // argument covers friendly and enemy calls.
            TurnEventNotification banner = new TurnEventNotification { isFriendlyTurnSuppressed = suppressed, isEnemyTurnSuppressed = suppressed, Combat = new CombatGameState { TurnDirector = new TurnDirector() } };
            if (enemy) banner.ShowEnemyTeamNotify(team);
            else banner.ShowFriendlyTeamNotify(team);
            return banner.ShownText;
        }

        private static StarSystem System(string id, string owner, float x = 0, float y = 0)
        {
            // Only the ID, the owner's name and the map position are filled; z is always 0. The
            // last test puts y at 300 and -300 to get the northern and southern pirates.
            return new StarSystem { ID = id, Def = new StarSystemDef { OwnerValue = new FactionValue { Name = owner }, Position = new Vector3(x, y, 0) } };
        }

        /// <summary>
        /// A campaign at the date in the system, whose one neighbour is Beta.
        /// </summary>
        private static SimGameState Campaign(DateTime date, string system = "starsystemdef_Alpha", string owner = "Davion")
        {
            SimGameState simGame = new SimGameState { CurrentDate = date, CurSystem = System(system, owner), Starmap = new Starmap() };
            // Beta, owned by Kurita, is the given system's only neighbour, so a faction whose
            // units are found only there comes from Beta.
            simGame.Starmap.NeighborSystems[system] = new List<StarSystem> { System("starsystemdef_Beta", "Kurita") };
            // The contract code under test reads the date and current system from here; the value
            // stays set until the next Start clears it.
            UnityGameInstance.BattleTechGame.Simulation = simGame;
            return simGame;
        }

        private static TeamOverride[] Teams(ContractOverride contract)
        {
            // This order matches the factions argument of Contract and every expected array below;
            // changing it shifts them all.
            return new[] { contract.targetTeam, contract.hostileToAllTeam, contract.employerTeam, contract.targetsAllyTeam, contract.employersAllyTeam, contract.neutralToAllTeam };
        }

        /// <summary>
        /// Sets up a contract whose teams are, in order: target, hostile to all, employer, target's
        /// ally, employer's ally, neutral; returns their factions after.
        /// </summary>
        private static string[] Contract(string id, int difficulty, string type, params string[] factions)
        {
            Contract contract = new Contract { Override = new ContractOverride { ID = id, finalDifficulty = difficulty, ContractTypeValue = new ContractTypeValue { FriendlyName = type } } };
            // Factions fill teams in Teams order. Teams left without a faction keep the faction
            // they had. No more than six factions may be given, or the index runs past the array.
            for (int i = 0; i < factions.Length; i++) Teams(contract.Override)[i].faction = factions[i];
            contract.BeginRequestResources();
            // Factions are read only after BeginRequestResources, which is where the changes
            // asserted below show up.
            return Teams(contract.Override).Select(team => team.faction).ToArray();
        }

        private static HashSet<string> Targets(DateTime date, string system, string owner, string id, int difficulty, string target)
        {
            Campaign(date, system, owner);
            HashSet<string> drawn = new HashSet<string>();
            // Each draw is a new contract with only the target team given, and the set keeps only
            // distinct factions. For example, {"SteinerLancers", "DavionRangers"} means both
            // factions came up at least once in 50 draws.
            for (int i = 0; i < 50; i++) drawn.Add(Contract(id, difficulty, "Raid", target)[0]);
            return drawn;
        }

        [Fact]
        public void TurnBannersShowRealFactionName()
        {
            // A real faction shows its own name, whether the team is friendly or enemy.
            Assert.Equal("Davion Guard", Banner(false, Team(true, 3, "Davion Guard")));
            Assert.Equal("Kurita Line", Banner(true, Team(true, 4, "Kurita Line")));
            // Not real, but IDs 0 and 15 count as real; ID 16 never does.
            Assert.Equal("Locals", Banner(true, Team(false, 15, "Locals")));
            // Otherwise the banner keeps its default text, as with the neutral ID 7 and ID 16
            // here.
            Assert.Equal("Friendly turn", Banner(false, Team(false, 7, "Neutral")));
            Assert.Equal("Enemy turn", Banner(true, Team(true, 16, "Other")));

            // With the suppression flags set, no banner text is shown at all.
            Assert.Null(Banner(false, Team(true, 3, "Davion Guard"), true));
            // An AI team deferring its turn outside interleaved mode gets no banner.
            Assert.Null(Banner(true, Team(true, 4, "Kurita Line", new AITeam { IsDeferringTurn = true })));
        }

        [Fact]
        public void SystemPanelLeadsWithJumpDistanceAndListsActiveFactions()
        {
            Campaign(new DateTime(3030, 6, 1));
            StarSystem system = System("starsystemdef_Alpha", "Davion");
            system.JumpDistance = 4;
            system.Def.Description.Details = "A quiet world.";
            // Of these four employers only Davion and Kurita reach the widgets. AuriganPirates and
            // MiningGuild are dropped, and the units DavionGuards and SteinerLancers are added.
            system.Def.ContractEmployerIDList.AddRange(new[] { "Davion", "AuriganPirates", "MiningGuild", "Kurita" });
            SGSystemViewPopulator panel = new SGSystemViewPopulator { starSystem = system };
            panel.SystemDescriptionFields.Add(new LocalizableText());
            panel.SystemActiveFactionWidget.AddRange(new[] { new SGNavigationActiveFactionWidget(), new SGNavigationActiveFactionWidget() });

            panel.UpdateRoutedSystem();

            // Jump distance 4 is written as "4DAYS" in a bracketed line ahead of the details, with
            // one blank line between them.
            Assert.Equal("[JUMP DISTANCE (IN-SYSTEM): 4DAYS]" + Environment.NewLine + Environment.NewLine + "A quiet world.", panel.SystemDescriptionFields[0].text);
            // Every widget gets the same active list and the system's owner.
            foreach (SGNavigationActiveFactionWidget widget in panel.SystemActiveFactionWidget)
            {
                Assert.Equal(new HashSet<string> { "Davion", "Kurita", "DavionGuards", "SteinerLancers" }, new HashSet<string>(widget.ActiveFactions));
                Assert.Equal("Davion", widget.OwnerFaction);
            }
        }

        [Fact]
        public void ContractTeamsBecomeUnitsOfSystemElseNeighbourByDate()
        {
            // In 3030 the target Davion becomes the Alpha unit DavionGuards and the hostile Kurita
            // becomes KuritaRegulars from the neighbour Beta. The employer's ally Steiner becomes
            // SteinerLancers, and the neutral Liao stays Liao.
            Campaign(new DateTime(3030, 6, 1));
            // Beta's Locals stay there; the employer only changes in listed contracts.
            Assert.Equal(new[] { "DavionGuards", "KuritaRegulars", "Steiner", "Locals", "SteinerLancers", "Liao" },
                Contract("Raid", 5, "Raid", "Davion", "Kurita", "Steiner", "Locals", "Steiner", "Liao"));

            Campaign(new DateTime(3035, 1, 1));
            // By 3035 the same Davion target becomes DavionRangers, so the unit picked depends on
            // the date.
            Assert.Equal("DavionRangers", Contract("Raid", 5, "Raid", "Davion")[0]);
            // Duels and listed contracts keep their factions.
            Assert.Equal("Davion", Contract("Raid", 5, "Solo Duel", "Davion")[0]);
            Assert.Equal("Davion", Contract("Story_Landing", 5, "Raid", "Davion")[0]);
        }

        [Fact]
        public void FedComFrom3040JoinsSteinerAndDavionUnitsAndMercenaries()
        {
            // On the 18th a Steiner target in Davion space draws only SteinerLancers; from the
            // 19th DavionRangers can be drawn too.
            Assert.Equal(new HashSet<string> { "SteinerLancers" }, Targets(new DateTime(3040, 1, 18), "starsystemdef_Alpha", "Davion", "Raid", 5, "Steiner"));
            Assert.Equal(new HashSet<string> { "SteinerLancers", "DavionRangers" }, Targets(new DateTime(3040, 1, 19), "starsystemdef_Alpha", "Davion", "Raid", 5, "Steiner"));

            Assert.Equal(new HashSet<string> { "DavionMercs" }, Targets(new DateTime(3040, 1, 18), "starsystemdef_Alpha", "Davion", "MercenaryHunt", 5, "Davion"));
            // For a Davion mercenary hunt the same day adds SteinerMercs to DavionMercs.
            Assert.Equal(new HashSet<string> { "DavionMercs", "SteinerMercs" }, Targets(new DateTime(3040, 1, 19), "starsystemdef_Alpha", "Davion", "MercenaryHunt", 5, "Davion"));
        }

        [Fact]
        public void OwnerWithoutUnitsGetsItsMilitia()
        {
            Campaign(new DateTime(3030, 6, 1), "starsystemdef_Delta", "Liao");
            // Delta is owned by Liao: the Liao target becomes LiaoMilitia while the Liao hostile
            // team keeps its name.
            Assert.Equal(new[] { "LiaoMilitia", "Liao" }, Contract("Raid", 5, "Raid", "Liao", "Liao").Take(2));
            // Marik is not the owner here and keeps its name.
            Assert.Equal("Marik", Contract("Raid", 5, "Raid", "Marik")[0]);
        }

        [Fact]
        public void UnitOutsideItsDifficultyTierIsNotPicked()
        {
            // These four rows show that each unit is drawn only in its own difficulty range. At 2
            // the draw gives the light and medium units plus MarikLightOnly. At 3 MarikLightOnly
            // drops out, at 5 the heavy and medium units are drawn, and at 7 the assault and heavy
            // units.
            Assert.Equal(new HashSet<string> { "MarikMedium", "MarikLight", "MarikLightOnly" }, Targets(new DateTime(3030, 6, 1), "starsystemdef_Gamma", "Marik", "Raid", 2, "Marik"));
            Assert.Equal(new HashSet<string> { "MarikMedium", "MarikLight" }, Targets(new DateTime(3030, 6, 1), "starsystemdef_Gamma", "Marik", "Raid", 3, "Marik"));
            Assert.Equal(new HashSet<string> { "MarikHeavy", "MarikMedium" }, Targets(new DateTime(3030, 6, 1), "starsystemdef_Gamma", "Marik", "Raid", 5, "Marik"));
            Assert.Equal(new HashSet<string> { "MarikAssault", "MarikHeavy" }, Targets(new DateTime(3030, 6, 1), "starsystemdef_Gamma", "Marik", "Raid", 7, "Marik"));
        }

        [Fact]
        public void MissingUnitSettingsIsLogged()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            // Restarting from the empty folder replaces the constructor's start; the next test's
            // constructor starts from the BEXTimeline folder again.
            Start(folder);
            Campaign(new DateTime(3030, 6, 1));

            // With no unit settings the target keeps Davion, and the log in that folder records
            // the FileNotFoundException.
            Assert.Equal("Davion", Contract("Raid", 5, "Raid", "Davion")[0]);
            Assert.Contains("FileNotFoundException", File.ReadAllText(Path.Combine(folder, "BEXTimeline.log")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PreparedContractGetsDragoonsAndRegionalPirates()
        {
            // No Campaign is set here: PrepContract runs on a bare SimGameState whose DataManager
            // holds the WolfsDragoons faction used by DragoonsRaid.
            SimGameState simGame = new SimGameState();
            simGame.DataManager.Factions.Add("faction_WolfsDragoons", new FactionDef { FactionValue = new FactionValue { Name = "WolfsDragoons" } });
            string[] Prepare(string id, StarSystem system)
            {
                Contract contract = new Contract { Override = new ContractOverride { ID = id } };
                FactionValue pirates = new FactionValue { Name = "AuriganPirates" };
                // Davion comes back as the employer and Kurita as the target's ally; every other
                // team gets the pirates value.
                simGame.PrepContract(contract, new FactionValue { Name = "Davion" }, pirates, pirates, new FactionValue { Name = "Kurita" }, pirates, pirates, system);
                return Teams(contract.Override).Select(team => team.faction).ToArray();
            }

            // Teams: target, hostile to all, employer, target's ally, employer's ally, neutral.
            Assert.Equal(new[] { "PiratesMarch", "PiratesMarch", "WolfsDragoons", "Kurita", "PiratesMarch", "PiratesMarch" }, Prepare("DragoonsRaid", System("starsystemdef_March", "ChaosMarch")));
            // The pirates become a regional faction: the ChaosMarch system gives PiratesMarch, a
            // system at y 300 gives PiratesNorth and one at y -300 gives PiratesSouth. In
            // DragoonsRaid the employer also becomes WolfsDragoons.
            Assert.Equal(new[] { "PiratesNorth", "PiratesNorth", "Davion", "Kurita", "PiratesNorth", "PiratesNorth" }, Prepare("Raid", System("starsystemdef_Alpha", "Davion", 50, 300)));
            Assert.Equal("PiratesSouth", Prepare("Raid", System("starsystemdef_Alpha", "Davion", 50, -300))[0]);
        }
    }
}
