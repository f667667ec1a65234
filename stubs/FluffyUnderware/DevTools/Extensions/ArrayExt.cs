// Stand-in for the engine plugin's array helpers: arrays are fixed in size, so a removal returns a new array.
using System;

namespace FluffyUnderware.DevTools.Extensions
{
    public static class ArrayExt
    {
        public static T[] RemoveAt<T>(this T[] array, int index)
        {
            T[] result = new T[array.Length - 1];
            Array.Copy(array, 0, result, 0, index);
            Array.Copy(array, index + 1, result, index, array.Length - index - 1);
            return result;
        }
    }
}
