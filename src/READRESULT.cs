namespace Zenrolor.Basic
{
    /// <summary>
    /// OPC数据读取结果
    /// </summary>
    public struct READRESULT
    {
        /// <summary>
        /// 读取值
        /// </summary>
        public string readValue;

        /// <summary>
        /// 读取状态
        /// </summary>
        public string readQuality;

        /// <summary>
        /// 读取时间
        /// </summary>
        public string readTimeStamp;
    }
}
