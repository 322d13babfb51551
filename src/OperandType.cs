using System;

namespace Zenrolor.Basic
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 names no operand kind.
    /// </summary>
    public enum OperandType
    {
        /// <summary>
        /// 函数
        /// </summary>
        FUNC = 1,

        /// <summary>
        /// 日期
        /// </summary>
        DATE = 2,   // Date

        /// <summary>
        /// 数字
        /// </summary>
        NUMBER = 3, // Number

        /// <summary>
        /// 布尔值
        /// </summary>
        BOOLEAN = 4,// Boolean

        /// <summary>
        /// 字符
        /// </summary>
        STRING = 5  // String
    }
}
