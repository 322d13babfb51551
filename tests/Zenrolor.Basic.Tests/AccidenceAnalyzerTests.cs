/*
 * Checks the expression analyzer through its two-step use: Parse has to succeed before Evaluate,
 * and Evaluate reports success through its ref flag. On failure the analyzer's Message gives the
 * reason. The cases cover operator precedence and unary minus, comparisons and logical operators,
 * and function calls and name lookup through the OnCallBack and OnAccidenceAnalysis events. They
 * also cover failed evaluations, quoted text, syntax errors and the Repulsive/Inclusive switches.
 * Numbers come back as decimal, so the expected values are decimal too.
 */
using System.Linq;
using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class AccidenceAnalyzerTests
    {
        /// <summary>
        /// Asserts both steps, passing Message to the first assertion so that a failed parse shows
        /// the analyzer's own reason.
        /// </summary>
        private static object Evaluate(AccidenceAnalyzer analyzer, string expression)
        {
            Assert.True(analyzer.Parse(expression), analyzer.Message);
            // Starts false, so the following assertion proves that Evaluate set the flag to true.
            bool isOk = false;
            object value = analyzer.Evaluate(ref isOk);
            Assert.True(isOk);
            return value;
        }

        [Fact]
        public void EvaluatesAnExpressionThroughParseAndEvaluate()
        {
            // (1+2)*3 gives 3*3 = 9. The result is compared as an object, so the expected value
            // must be the decimal 9m; the int 9 would not be equal.
            Assert.Equal(9m, Evaluate(new AccidenceAnalyzer(), "(1+2)*3"));
        }

        /// <summary>
        /// 1-2*3+4 multiplies first, giving 1-6+4 = -1. 10-2-3 groups from the left, giving 5
        /// rather than 11. In 2*-3 the minus is unary, giving -6.
        /// </summary>
        [Theory]
        [InlineData("1-2*3+4", -1)]
        [InlineData("10-2-3", 5)]
        [InlineData("2*-3", -6)]
        public void AppliesPrecedenceAndUnaryMinus(string expression, int expected)
        {
            // Attribute arguments cannot be decimal constants, so the ints are cast here to match
            // the decimal results.
            Assert.Equal((decimal)expected, Evaluate(new AccidenceAnalyzer(), expression));
        }

        [Fact]
        public void ComparesAndCombinesLogically()
        {
            // & and | combine comparison results: 1<2 and 3>2 are both true. The third case
            // expects the number 1 to count as true next to a boolean.
            Assert.Equal(true, Evaluate(new AccidenceAnalyzer(), "1<2&3>2"));
            // 1>=2 is false and 3<>3 is false, so the | of the two is false.
            Assert.Equal(false, Evaluate(new AccidenceAnalyzer(), "1>=2|3<>3"));
            Assert.Equal(true, Evaluate(new AccidenceAnalyzer(), "true&1"));
        }

        [Fact]
        public void CallsFunctionsThroughOnCallBack()
        {
            AccidenceAnalyzer analyzer = new AccidenceAnalyzer();
            // Sets isOk only for the names it knows. "max" converts each argument to decimal and
            // takes the largest, while "ten" ignores its arguments.
            analyzer.OnCallBack += (string funcName, object[] param, ref bool isOk) =>
            {
                isOk = funcName == "max" || funcName == "ten";
                return funcName == "ten" ? 10m : param.Max(p => System.Convert.ToDecimal(p));
            };
            Assert.Equal(2m, Evaluate(analyzer, "max(1,2)"));
            // A bracketed argument is evaluated before the call: (1+2) gives 3, and max(3,4) gives
            // 4.
            Assert.Equal(4m, Evaluate(analyzer, "max((1+2),4)"));
            // A call with an empty argument list still parses: ten() gives 10, and 10+1 gives 11.
            Assert.Equal(11m, Evaluate(analyzer, "ten()+1"));
        }

        [Fact]
        public void ResolvesNamesThroughOnAccidenceAnalysis()
        {
            AccidenceAnalyzer analyzer = new AccidenceAnalyzer();
            // The handler may replace the operand through ref. Returning false for any operand
            // still left as a STRING makes Parse fail on unknown names, which the later assertions
            // check.
            analyzer.OnAccidenceAnalysis += (ref Operand opd) =>
            {
                if ((string)opd.Value == "speed")
                {
                    // Replaces the name with the int 5. The test still expects speed+1 to come
                    // back as the decimal 6.
                    opd = new Operand(OperandType.NUMBER, 5);
                }
                return opd.Type != OperandType.STRING;
            };
            Assert.Equal(6m, Evaluate(analyzer, "speed+1"));
            Assert.False(analyzer.Parse("rate+1"));
            Assert.Equal("解析操作数:rate失败", analyzer.Message);
        }

        [Theory]
        [InlineData("a*2+1")]
        [InlineData("1/0")]
        [InlineData("5%0")]
        public void ReportsAFailedEvaluation(string expression)
        {
            // Parse accepts all three expressions, and the failure appears only at Evaluate. "a"
            // stays unresolved text with no handler, and the other two divide by zero or take a
            // remainder by zero.
            AccidenceAnalyzer analyzer = new AccidenceAnalyzer();
            Assert.True(analyzer.Parse(expression));
            // Starts true, so the test sees Evaluate turn it false as well as return null.
            bool isOk = true;
            Assert.Null(analyzer.Evaluate(ref isOk));
            Assert.False(isOk);
        }

        [Fact]
        public void KeepsBracketsInQuotesAsText()
        {
            // The quote marks stay in the result, and the bracket inside them is not taken as the
            // start of a group.
            Assert.Equal("'a(b'", Evaluate(new AccidenceAnalyzer(), "'a(b'"));
        }

        [Fact]
        public void FailsToParseInvalidExpressions()
        {
            AccidenceAnalyzer analyzer = new AccidenceAnalyzer();
            // Rejects empty and null input, an unclosed bracket and a leading binary operator.
            // Only the last Message is checked, and it names the operator.
            Assert.False(analyzer.Parse(""));
            Assert.False(analyzer.Parse(null));
            Assert.False(analyzer.Parse("(1+2"));
            Assert.False(analyzer.Parse("*3"));
            Assert.Equal("无效运算符:*", analyzer.Message);
        }

        [Fact]
        public void RepulsiveRemovesAndInclusiveRestoresAnOperator()
        {
            AccidenceAnalyzer analyzer = new AccidenceAnalyzer();
            // Turns '-' off as an operator, so "a-b" becomes one text operand returned unchanged.
            // Inclusive turns it back on for the same analyzer, so 3-2 gives 1.
            analyzer.Repulsive = "-";
            Assert.Equal("a-b", Evaluate(analyzer, "a-b"));
            analyzer.Inclusive = "-";
            Assert.Equal(1m, Evaluate(analyzer, "3-2"));
        }
    }
}
