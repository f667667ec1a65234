// Stand-in for the game's typed statistic: a value of a fixed type.
using System;
using System.Globalization;

namespace BattleTech
{
    public class Statistic
    {
        internal Type type;
        internal object value;

        public Statistic(object value)
        {
            type = value.GetType();
            this.value = value;
        }

        public T Value<T>()
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
