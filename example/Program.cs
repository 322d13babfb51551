using System;
using Zenrolor.Basic;

namespace Example
{
    /// <summary>
    /// Evaluates the expression given as the argument and prints its value, or why it failed.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            AccidenceAnalyzer analyzer = new AccidenceAnalyzer();
            if (args.Length == 0 || !analyzer.Parse(args[0]))
            {
                Console.WriteLine(args.Length == 0 ? "usage: Example.exe \"(1+2)*3\"" : analyzer.Message);
                return 1;
            }
            bool isOk = false;
            object value = analyzer.Evaluate(ref isOk);
            Console.WriteLine(isOk ? Convert.ToString(value) : analyzer.Message);
            return isOk ? 0 : 1;
        }
    }
}
