namespace Zenrolor.Basic
{
    /// <summary>
    /// OPC数据变化通知
    /// </summary>
    /// <param name="values">读取结果</param>
    /// <param name="itemsID">数据项ID</param>
    public delegate void DataChange(READRESULT[] values, string[] itemsID);
}
