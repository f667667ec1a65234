/*
 * Plain data containers with no behavior of their own. MechTable holds four tables, one per weight
 * class, and each table maps a string key to a list of WeightValue entries. Each WeightValue pairs
 * an integer value with a start date and a stop date, plus flags for each end. Callers fill and
 * read these lists directly.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FullAlmelioTables
{
    public class MechTable
    {
        /// <summary>
        /// Keys compare ordinally and ignore case, so "abc" and "ABC" reach the same list.
        /// Assigning a new dictionary through the setter keeps only the comparer that the new
        /// dictionary was built with.
        /// </summary>
        private Dictionary<string, List<WeightValue>> lights = new Dictionary<string, List<WeightValue>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, List<WeightValue>> Lights { get { return lights; } set { lights = value; } }
        
        private Dictionary<string, List<WeightValue>> mediums = new Dictionary<string, List<WeightValue>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, List<WeightValue>> Mediums { get { return mediums; } set { mediums = value; } }
        
        private Dictionary<string, List<WeightValue>> heavies = new Dictionary<string, List<WeightValue>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, List<WeightValue>> Heavies { get { return heavies; } set { heavies = value; } }
        
        private Dictionary<string, List<WeightValue>> assaults = new Dictionary<string, List<WeightValue>>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, List<WeightValue>> Assaults { get { return assaults; } set { assaults = value; } }
    }

    public class WeightValue
    {
        private int value = 0;
        public int Value { get { return value; } set { this.value = value; } }

        /// <summary>
        /// Both dates start at the same fixed default. HasStart and HasStop are stored separately,
        /// so the date value alone does not show whether a date was set.
        /// </summary>
        private DateTime startDate = new DateTime(2000, 1, 1);
        public DateTime StartDate { get { return startDate; } set { startDate = value; } }
        
        private DateTime stopDate = new DateTime(2000, 1, 1);
        public DateTime StopDate { get { return stopDate; } set { stopDate = value; } }
        
        private bool startIsJumpValue = false;
        public bool StartIsJumpValue { get { return startIsJumpValue; } set { startIsJumpValue = value; } }
        
        private bool stopIsJumpValue = false;
        public bool StopIsJumpValue { get { return stopIsJumpValue; } set { stopIsJumpValue = value; } }
        
        /// <summary>
        /// A new WeightValue has Value 0 and every flag false.
        /// </summary>
        private bool hasStart = false;
        public bool HasStart { get { return hasStart; } set { hasStart = value; } }
        
        private bool hasStop = false;
        public bool HasStop { get { return hasStop; } set { hasStop = value; } }
    }
}
