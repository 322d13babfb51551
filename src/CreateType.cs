namespace Zenrolor.Basic
{
    /// <summary>
    /// Values are implicit, 0 through 2 in declaration order, so reordering members changes any
    /// stored number.
    /// </summary>
    public enum CreateType
    {
        /// <summary>
        /// 创建窗口
        /// </summary>
        Form,

        /// <summary>
        /// 创建设备
        /// </summary>
        Device,

        /// <summary>
        /// 公式执行时候创建一个临时的执行组件
        /// </summary>
        Command,
    }

}
