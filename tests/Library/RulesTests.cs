/*
 * Checks the pure helpers in Utils and FastAction with fixed inputs and no engine.
 */
using System;
using System.Collections.Generic;
using TMPro;
using VelraVel.Common.Runtime.Utils;
using Xunit;

namespace Tests.Library
{
    public class RulesTests
    {
        /// <summary>
        /// Values wrap inside the inclusive range: with 3..6 (4 values), 1 becomes 5 and 12 drops
        /// two windows to 4, while min &gt; max returns the value unchanged.
        /// </summary>
        [Theory]
        [InlineData(5, 0, 7, 5)]   // in range
        [InlineData(1, 3, 6, 5)]   // below min
        [InlineData(12, 3, 6, 4)]  // above max by several windows
        [InlineData(9, 4, 4, 4)]   // min == max
        [InlineData(9, 5, 2, 9)]   // min > max: unchanged
        public void WrapValueInRange_wraps_into_the_inclusive_range(int value, int min, int max, int expected)
        {
            Assert.Equal(expected, Utils.WrapValueInRange(value, min, max));
        }

        /// <summary>
        /// Sizes 0 and 1 give 0, and -6 wraps to 4 in a size of 5, the same as adding 10.
        /// </summary>
        [Theory]
        [InlineData(3, 0, 0)]
        [InlineData(3, 1, 0)]
        [InlineData(2, 5, 2)]
        [InlineData(-6, 5, 4)]
        public void WrapIndex_wraps_into_the_range(int index, int size, int expected)
        {
            Assert.Equal(expected, Utils.WrapIndex(index, size));
        }

        /// <summary>
        /// Adding a listener twice still calls it once, and one added during Call runs in that same
        /// call, after the others.
        /// </summary>
        [Fact]
        public void FastAction_calls_each_listener_once_in_order()
        {
            var calls = new List<string>();
            var action = new FastAction();
            Action a = () => calls.Add("a"), b = () => calls.Add("b"), late = () => calls.Add("late");
            Action adder = () => { calls.Add("adder"); action.Add(late); };
            action.Add(a);
            action.Add(b);
            action.Add(a);
            action.Add(adder);
            action.Call();
            Assert.Equal(new[] { "a", "b", "adder", "late" }, calls);

            calls.Clear();
            action.Remove(b);
            action.Remove(adder);
            action.Call();
            Assert.Equal(new[] { "a", "late" }, calls);
        }
    }
}
