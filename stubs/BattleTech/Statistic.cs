// Stand-in for the game's typed statistic: a named value of a fixed type.
using System;
using System.Globalization;

namespace BattleTech
{
    public class Statistic
    {
        public string name;
        public Type type;
        internal object value;

        public Statistic(string name, object value)
        {
            this.name = name;
            type = value.GetType();
            this.value = value;
        }

        public T Value<T>()
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
