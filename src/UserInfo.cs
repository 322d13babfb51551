/*
 * Holds the logged-in user's identity and role and loads form permissions from the local database.
 * A single shared instance is created lazily by Instance and holds placeholder values until the
 * fields are set. PurviewList and AllFormPurview run a query on every read and refill the same
 * list objects, so callers see the latest data, but a list they hold changes under them on the
 * next read. TriggerReLoginEvent lets other parts of the program react to a new login.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Zenrolor.Codd.Session;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 用于记录登录的用户信息
    /// </summary>
    public class UserInfo
    {
        private string _userId = null;
        private string _userName = null;
        private string _realName = null;
        private string _roleId = null;//角色id
        private string _roleName = null;
        private DateTime _loginTime;

        /// <summary>
        /// Placeholder identity: id and role "-1", both names "--".
        /// </summary>
        public UserInfo()
            : this("-1", "--", "--", "-1")
        { }

        private List<string> _purviewList = null;
        private List<string> _allFormPurview = null;

        public UserInfo(string userId, string userName, string realName, string roleId)
        {
            _userId = userId;
            _userName = userName;
            _realName = realName;
            _roleId = roleId;
            _loginTime = DateTime.Now;
        }


        public string UserID
        {
            get { return _userId; }
            set { _userId = value; }
        }
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        public string RealName
        {
            get { return _realName; }
            set { _realName = value; }
        }
        public string RoleID
        {
            get { return _roleId; }
            set
            {
                // When the role is "-99", user name and real name are overwritten with fixed
                // values; any other role leaves them as they are. The value must not be null,
                // since Equals is called on it.
                _roleId = value;
                //如果是所有权限，写定用户名称
                if (_roleId.Equals("-99"))
                {
                    _userName = "zenrolor";
                    _realName = "超级用户";
                }
            }
        }
        public DateTime LoginTime
        {
            get { return _loginTime; }
            // The assigned value is ignored: any assignment stamps the current local time.
            set { _loginTime = DateTime.Now; }
        }

        /// <summary>
        /// 获取项目权限
        /// </summary>
        /// <returns>权限列表</returns>
        public System.Data.DataTable GetPurview()
        {
            System.Data.DataTable dt = new DataTable();

            DbHelper dao = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
            if (dao != null)
            {
                dao.ClearParameter();
                dao.CommandType = CommandType.Text;
                // Single quotes are doubled before the id is placed in the SQL text, and a null
                // role becomes an empty string.
                string roleId = (_roleId ?? string.Empty).Replace("'", "''");
                // The role id is compared with both '-99' and each row's RoleGUID. Role "-99"
                // therefore matches every permission row and gets every non-deleted form, while
                // any other role gets only its own rows.
                dao.CommandText = "SELECT DISTINCT TA.PermissionItemGUID,TB.FormName,TB.FormText,TB.FormType FROM BasRolePermission TA INNER JOIN BasForm TB ON TA.PermissionItemGUID=TB.GUID AND TA.PermissionType=TB.FormType WHERE '" + roleId + "' IN('-99',TA.RoleGUID) AND TB.DeleteFlag='0'";
                dt = dao.ToDataTable();
            }

            // If no helper is available, the result is an empty table with no rows, so callers end
            // up with an empty list.
            return dt;
        }



        /// <summary>
        /// 获取项目所有窗体对应的权限列表
        /// </summary>
        /// <returns>权限列表</returns>
        public List<string> AllFormPurview
        {
            get
            {
                this.RefreshAllFormPurview();//刷新权限
                return this._allFormPurview;
            }
        }
        public void RefreshAllFormPurview()
        {

            if (_allFormPurview == null)
            {
                _allFormPurview = new List<string>();
            }
            // The same list object is reused and emptied rather than replaced.
            _allFormPurview.Clear();


            System.Data.DataTable dt = new DataTable();

            DbHelper dao = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.Local);
            if (dao != null)
            {
                dao.ClearParameter();
                dao.CommandType = CommandType.Text;
                //所有窗体权限
                dao.CommandText = "SELECT [GUID],[FormName],[FormText],[FormType],[DeleteFlag] FROM [BasForm] where DeleteFlag = 0";
                dt = dao.ToDataTable();
            }

            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A database null in FormName is added as a null entry, because the as cast
                    // yields null for DBNull.
                    _allFormPurview.Add(dr["FormName"] as string);

                }
            }

        }





        /// <summary>
        ///获取当前用户权限列表 
        /// </summary>
        public List<string> PurviewList
        {
            get
            {
                this.RefreshPurview();//刷新权限
                return this._purviewList;
            }
        }
        /// <summary>
        /// 刷新权限
        /// </summary>
        public void RefreshPurview()
        {
            //权限信息
            if (_purviewList == null)
            {
                _purviewList = new List<string>();
            }
            _purviewList.Clear();//先清空集合

            //得到所有项目权限列表
            System.Data.DataTable permdt = GetPurview();
            if (permdt != null)
            {
                //生成权限列表
                foreach (System.Data.DataRow dr in permdt.Rows)
                {

                    _purviewList.Add(dr["FormName"] as string);

                }
            }


        }



        /// <summary>
        /// 重新登录事件，发送此事件，所有监听此事件的均做重新登录后刷新其他操作
        /// </summary>
        public event EventHandler OnReLogin;

        /// <summary>
        /// 触发重新登录事件
        /// </summary>
        public void TriggerReLoginEvent()
        {
            // Handlers run synchronously on the caller's thread, in subscription order.
            if (OnReLogin != null)
            {
                OnReLogin(this, EventArgs.Empty);
            }
        }



        private static UserInfo user;
        public static UserInfo Instance
        {
            get
            {
                // Created on first access; later reads return the same object.
                if (user == null)
                    user = new UserInfo();
                return user;
            }
        }

        /// <summary>
        /// 是否要求必须登录
        /// </summary>
        public const bool MustLogin = false;

    }
}
