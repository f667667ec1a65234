using HBS.Collections;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace FullAlmelioTables
{
    /// <summary>
    /// The unit tables read from UnitTables.json: table name (a faction key, or the name of a
    /// vehicle table) to its units by weight class.
    /// </summary>
    public class AlmelioTables
    {
        static Random Rnd = new Random();
        private readonly Dictionary<string, MechTable> tables;

        public AlmelioTables(string tablesFile)
        {
            tables = new Dictionary<string, MechTable>(JsonConvert.DeserializeObject<Dictionary<string, MechTable>>(File.ReadAllText(tablesFile)), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Draws a unit def id from the table of the faction that the first excluded "unit_none_"
        /// tag names (its vehicle table for a vehicle spawn that is not also a mech spawn), in the
        /// weight class the included tags name, weighted by each unit's weight at currentDate.
        /// Returns null when no unit has weight at that date.
        /// </summary>
        public string RequestUnit(DateTime currentDate, TagSet unitTagSet, TagSet unitExcludedTagSet, TagSet companyTags)
        {
            string faction = "";
            foreach (string excludedTag in unitExcludedTagSet)
            {
                if (excludedTag.Contains("unit_none_"))
                {
                    faction = excludedTag.Substring(10, excludedTag.Length - 10);
                    break;
                }
            }

            string tableName = faction;
            if (unitTagSet.Contains("unit_vehicle") && !unitTagSet.Contains("unit_mech"))
            {
                tableName = Core.Settings.UnitTableReferences[faction].Vehicles;
            }

            MechTable table = tables[tableName];
            Dictionary<string, List<WeightValue>> units = table.Assaults;
            if (unitTagSet.Contains("unit_light")) units = table.Lights;
            else if (unitTagSet.Contains("unit_medium")) units = table.Mediums;
            else if (unitTagSet.Contains("unit_heavy")) units = table.Heavies;

            Dictionary<string, double> weights = new Dictionary<string, double>();
            double total = 0;
            foreach (KeyValuePair<string, List<WeightValue>> unit in units)
            {
                double weight = WeightAt(unit.Value, currentDate);
                if (weight > 0)
                {
                    weights[unit.Key] = weight;
                    total += weight;
                }
            }

            double roll = Rnd.NextDouble() * total;
            foreach (KeyValuePair<string, double> unit in weights)
            {
                roll -= unit.Value;
                if (roll < 0) return unit.Key;
            }
            return null;
        }

        /// <summary>
        /// A unit's weight at a date: the Value of the entry whose start and stop (where set)
        /// hold the date. Between one entry's stop and the next one's start the weight moves
        /// gradually from the one value to the other, unless the stop is a jump (the next value
        /// from the stop on) or the start is (the previous value up to the start). Before the
        /// first start and after the last stop it is 0.
        /// </summary>
        private static double WeightAt(List<WeightValue> values, DateTime date)
        {
            for (int i = 0; i < values.Count; i++)
            {
                WeightValue value = values[i];
                if (value.HasStart && date < value.StartDate)
                {
                    if (i == 0) return 0;
                    WeightValue previous = values[i - 1];
                    if (previous.StopIsJumpValue) return value.Value;
                    if (value.StartIsJumpValue) return previous.Value;
                    double share = (date - previous.StopDate).TotalDays / (value.StartDate - previous.StopDate).TotalDays;
                    return previous.Value + (value.Value - previous.Value) * share;
                }
                if (!value.HasStop || date <= value.StopDate) return value.Value;
            }
            return 0;
        }
    }
}
