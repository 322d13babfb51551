/*
 * Holds one editable name, with Description and Category attributes that designers such as a
 * property grid read for the text and grouping shown beside it.
 */
using System.ComponentModel;
namespace Zenrolor.Basic
{
    /// <summary>
    /// 基本信息.
    /// </summary>
    public class BasicInfo
    {
        private string _name = "";
        [Description("被选择项的名称，不可修改。"), Category("选项名称")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public BasicInfo()
        {
        }
    }
}
