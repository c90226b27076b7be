using UnityEngine;

namespace VelraVel.Common.Runtime.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Will return a value that's inside the given range [<paramref name="min"/>, <paramref name="max"/>], inclusive.
        /// If <paramref name="min"/> is larger than <paramref name="max"/>, this method logs a message and returns the value unchanged.
        /// </summary>
        /// <param name="value">Value to wrap around.</param>
        /// <param name="min">Minimum value. Has to be smaller than <paramref name="max"/>.</param>
        /// <param name="max">Maximum value. Has to be bigger than <paramref name="min"/>.</param>
        /// <returns>A value between the given range</returns>
        public static int WrapValueInRange(int value, int min, int max)
        {
            if (min > max)
            {
                Debug.LogFormat("Min is greater than max. Value will be returned unchanged.");
                return value;
            }

            // A single-value range returns that value whatever the input.
            if (min == max)
            {
                Debug.LogFormat("Min is equal to max.");
                return max;
            }

            if (value >= min && value <= max)
                return value;

            // truncate if max range exceeded by multiple window sizes (e.g _value = 10 , then mod by 8)
            var size = max - min + 1;

            // fix below min by adding the window size (e.g. from -1 to 7, where 7 is the max)
            if (value < min)
            {
                // Lifts value to at least min by whole window sizes. With min 0, max 7 (size 8):
                // -1 becomes 7; -8 becomes 8, which the modulo below turns into 0.
                value += size * ((min - value) / size + 1);
            }

            // With min 0, max 7: 10 gives 0 + 10 % 8 = 2.
            return min + (value - min) % size;
        }
        
        /// <summary>
        /// Returns the given index wrapped into the range (e.g. sets it to zero if it's of the same size as the range.)
        /// </summary>
        /// <param name="index">Index to wrap around</param>
        /// <param name="rangeSize">Range's size (i.e. the sized of the list, collection or array that we're working with.)</param>
        public static int WrapIndex(int index, int rangeSize)
        {
            // An empty range returns 0.
            if (rangeSize == 0)
            {
                Debug.LogFormat("The range size is 0.");
                return rangeSize;
            }

            if (rangeSize == 1)
            {
                Debug.LogFormat("The range size is 1.");
                return 0;
            }

            if (index >= 0 && index < rangeSize)
            {
                return index;
            }
         // C# % keeps the sign of the dividend, so rangeSize is added before the second modulo.
         // With size 5: -1 gives 4, 12 gives 2.
         return (index % rangeSize + rangeSize) % rangeSize;
        }
    }
}
