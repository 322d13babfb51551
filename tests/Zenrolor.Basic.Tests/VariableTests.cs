/*
 * Drives Variable.GenerateVarValue for each Varway and compares the sequence it produces. It then
 * checks that Start keeps generating values from a timer until Stop is called.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class VariableTests
    {
        /// <summary>
        /// Calls GenerateVarValue ticks times and joins the values rounded to three decimals. It
        /// also asserts one Refresh per call, even for varways whose value stays at 0.
        /// </summary>
        private static string Sequence(string varway, float min, float max, float step, int ticks)
        {
            Variable variable = new Variable { Varway = varway, Minvalue = min, Maxvalue = max, Step = step };
            int refreshes = 0;
            variable.Refresh += sender => refreshes++;
            string values = string.Join(",", Enumerable.Range(0, ticks).Select(i =>
            {
                variable.GenerateVarValue();
                return Math.Round(Convert.ToDouble(variable.Value), 3).ToString();
            }));
            Assert.Equal(ticks, refreshes);
            return values;
        }

        [Theory]
        [InlineData("循环变化", 0, 10, 3, "0,3,6,9,10,0,3")]
        [InlineData("正向一周", 0, 10, 4, "0,4,8,10,10")]
        [InlineData("BOOL变化", 0, 0, 0, "0,1,0,1")]
        [InlineData("X^2变化", 1, 3, 1, "0,4,9,9,4")]
        [InlineData("SIN变化", 0, 2, 1, "0,0.841,0.909,0.909")]
        [InlineData("中间变量", 0, 10, 1, "0,0")]
        [InlineData("未知", 0, 10, 1, "0,0")]
        public void GeneratesTheValuesOfEachVarway(string varway, float min, float max, float step, string expected)
        {
            Assert.Equal(expected, Sequence(varway, min, max, step, expected.Split(',').Length));
        }

        [Fact]
        public void GeneratesRandomValuesBelowTheMaximum()
        {
            // int.Parse rejects fractions, so each random value must be a whole number from 0 to
            // 4, below the maximum of 5.
            Assert.All(Sequence("随机变化", 0, 5, 0, 20).Split(','), v => Assert.InRange(int.Parse(v), 0, 4));
        }

        [Fact]
        public void RefreshesFromItsTimerUntilStopped()
        {
            Variable variable = new Variable { Varway = "BOOL变化" };
            int refreshes = 0;
            // Interlocked is used because the timer may raise Refresh on another thread.
            variable.Refresh += sender => Interlocked.Increment(ref refreshes);
            variable.Start(10);
            Assert.True(variable.IsRun);
            Assert.True(SpinWait.SpinUntil(() => refreshes >= 3, 5000));
            variable.Stop();
            Assert.False(variable.IsRun);
            // The first sleep lets a tick that is already under way finish; after that the count
            // must not change during the next 200 ms.
            Thread.Sleep(100);
            int stopped = refreshes;
            Thread.Sleep(200);
            Assert.Equal(stopped, refreshes);
        }
    }
}
