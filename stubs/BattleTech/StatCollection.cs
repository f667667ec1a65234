// Stand-in for the game's typed statistic collection: statistics are added, read, set, modified by an operation and removed.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BattleTech
{
    public class StatCollection
    {
        public enum StatOperation
        {
            Set,
            Int_Add,
            Float_Add,
            Float_Subtract,
            Float_Multiply
        }

        private readonly Dictionary<string, Statistic> stats = new Dictionary<string, Statistic>();

        // An existing statistic keeps its value.
        public Statistic AddStatistic<T>(string statName, T defaultValue)
        {
            if (!stats.TryGetValue(statName, out Statistic stat))
            {
                stat = new Statistic(defaultValue);
                stats.Add(statName, stat);
            }
            return stat;
        }

        public bool ContainsStatistic(string statName) { return stats.ContainsKey(statName); }

        public Statistic GetStatistic(string statName)
        {
            stats.TryGetValue(statName, out Statistic stat);
            return stat;
        }

        public T GetValue<T>(string statName)
        {
            return stats.TryGetValue(statName, out Statistic stat) ? stat.Value<T>() : default(T);
        }

        public bool RemoveStatistic(string statName) { return stats.Remove(statName); }

        public void Set<T>(string statName, T value)
        {
            Modify(statName, StatOperation.Set, value);
        }

        public void ModifyStat<T>(string sourceID, int stackItemUID, string statName, StatOperation op, T value, int modIndex = -1, bool skipLogging = false)
        {
            Modify(statName, op, value);
        }

        // Applies the operation (a missing statistic starts at its type's default) and returns what undoes it.
        internal Action Modify(string statName, StatOperation op, object value)
        {
            Statistic stat = GetStatistic(statName) ?? AddStatistic(statName, Activator.CreateInstance(value.GetType()));
            object before = stat.value;
            stat.value = Convert.ChangeType(Apply(stat.value, op, value), stat.type, CultureInfo.InvariantCulture);
            return () => stat.value = Convert.ChangeType(op == StatOperation.Set ? before : Revert(stat.value, op, value), stat.type, CultureInfo.InvariantCulture);
        }

        private static object Apply(object current, StatOperation op, object value)
        {
            switch (op)
            {
                case StatOperation.Int_Add:
                    return Convert.ToInt32(current) + Convert.ToInt32(value);
                case StatOperation.Float_Add:
                    return Convert.ToSingle(current) + Convert.ToSingle(value);
                case StatOperation.Float_Subtract:
                    return Convert.ToSingle(current) - Convert.ToSingle(value);
                case StatOperation.Float_Multiply:
                    return Convert.ToSingle(current) * Convert.ToSingle(value);
                default:
                    return value;
            }
        }

        private static object Revert(object current, StatOperation op, object value)
        {
            switch (op)
            {
                case StatOperation.Int_Add:
                    return Convert.ToInt32(current) - Convert.ToInt32(value);
                case StatOperation.Float_Add:
                    return Convert.ToSingle(current) - Convert.ToSingle(value);
                case StatOperation.Float_Subtract:
                    return Convert.ToSingle(current) + Convert.ToSingle(value);
                default:
                    return Convert.ToSingle(current) / Convert.ToSingle(value);
            }
        }
    }
}
