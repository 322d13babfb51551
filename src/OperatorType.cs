namespace Zenrolor.Basic
{
    /// <summary>
    /// The tens digit groups operators by precedence level: parentheses 1x, unary 2x,
    /// multiplicative 3x, additive 4x, relational 5x, equality 6x, logical 7x, comma 8x. For
    /// example MUL is 30 and ADD is 40.
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// 左括号 (
        /// </summary>
        LB = 10,

        /// <summary>
        /// 右括号 )
        /// </summary>
        RB = 11,

        /// <summary>
        /// !
        /// </summary>
        NOT = 20,

        /// <summary>
        /// + (正号)
        /// </summary>
        PS = 21,

        /// <summary>
        /// - (负号)
        /// </summary>
        NS = 22,

        /// <summary>
        /// *
        /// </summary>
        MUL = 30,

        /// <summary>
        /// /
        /// </summary>
        DIV = 31,

        /// <summary>
        /// %
        /// </summary>
        MOD = 32,

        /// <summary>
        /// +
        /// </summary>
        ADD = 40,

        /// <summary>
        /// -
        /// </summary>
        SUB = 41,

        /// <summary>
        /// &lt;
        /// </summary>
        LT = 50,

        /// <summary>
        /// &lt;=
        /// </summary>
        LE = 51,

        /// <summary>
        /// &gt;
        /// </summary>
        GT = 52,

        /// <summary>
        /// &gt;=
        /// </summary>
        GE = 53,

        /// <summary>
        /// ==
        /// </summary>
        ET = 60,

        /// <summary>
        /// !=
        /// </summary>
        UT = 61,

        /// <summary>
        /// &amp;&amp;
        /// </summary>
        AND = 70,

        /// <summary>
        /// ||
        /// </summary>
        OR = 71,

        /// <summary>
        /// ,
        /// </summary>
        CA = 80,

        /// <summary>
        /// 结束
        /// </summary>
        END = 255,

        /// <summary>
        /// 错误
        /// </summary>
        ERR = 256
    }
}
