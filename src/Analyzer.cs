namespace Zenrolor.Basic
{
    /// <summary>
    /// 解析器.
    /// </summary>
    class Analyzer
    {
       
    }
}
