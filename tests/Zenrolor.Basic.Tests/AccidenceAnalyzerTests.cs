using Xunit;
using Zenrolor.Basic;

namespace Zenrolor.Basic.Tests
{
    public class AccidenceAnalyzerTests
    {
        private static object Evaluate(AccidenceAnalyzer analyzer, string expression)
        {
            Assert.True(analyzer.Parse(expression), analyzer.Message);
            bool isOk = false;
            object value = analyzer.Evaluate(ref isOk);
            Assert.True(isOk);
            return value;
        }

        [Fact]
        public void EvaluatesAnExpressionThroughParseAndEvaluate()
        {
            Assert.Equal(9m, Evaluate(new AccidenceAnalyzer(), "(1+2)*3"));
        }
    }
}
