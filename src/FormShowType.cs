using System;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 窗口显示位置
    /// </summary>
    [Serializable]
    public enum FormShowType
    {
        /// <summary>
        /// 以模块为内容显示
        /// </summary>
        Document = 1,

        /// <summary>
        /// 以窗口形式显示
        /// </summary>
        Form = 2,

        /// <summary>
        /// 以对话方式显示
        /// </summary>
        Dialog = 3,

        /// <summary>
        /// 以窗口形式显示在多屏上
        /// </summary>
        MultiScreen = 4,

        /// <summary>
        /// 独立模块显示
        /// </summary>
        FloatWindow = 5
    }
}
