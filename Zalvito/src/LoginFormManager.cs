/*
 * Keeps the history of past logins, loaded once from a SettingManager value and written back after
 * each change. The stored value's XML child elements become LoginFormInfo objects through LoadXml
 * and are written back through ToXml. The list is held newest first. Callers see it only through a
 * read-only wrapper over the same list, so additions and deletions show up in collections already
 * handed out.
 */
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zalvito
{
    /// <summary>
    /// 登陆界面管理器
    /// </summary>
    public class LoginFormManager
    {
        private SettingManager _Settings;
        /// <summary>
        /// 初始化登陆界面管理器
        /// </summary>
        /// <param name="settings">设置管理器</param>
        public LoginFormManager(SettingManager settings)
        {
            this._Settings = settings;
            // The history is read here, so Add, Delete and Save always have the list to work on.
            this._UserLoginFormReadOnlyCollection = this.UserLoginFormCollection;
        }
        /// <summary>
        /// The list is filled by the first read of UserLoginFormCollection, which the constructor
        /// makes.
        /// </summary>
        private List<LoginFormInfo> _UserLoginFormList;
        private ReadOnlyCollection<LoginFormInfo> _UserLoginFormReadOnlyCollection;
        /// <summary>
        /// 获取历史登陆的账号
        /// </summary>
        public ReadOnlyCollection<LoginFormInfo> UserLoginFormCollection
        {
            get
            {
                // Loading happens once; afterwards the cached wrapper is returned even if the
                // stored setting changes elsewhere.
                if (this._UserLoginFormReadOnlyCollection == null)
                {
                    List<LoginFormInfo> loginDataList = new List<LoginFormInfo>();
                    string xmlText = this._Settings.GetValue(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(770));
                    if (!string.IsNullOrWhiteSpace(xmlText))
                    {
                        // The stored value is Base64 of UTF-8 XML text, as SaveLoginFormHistory
                        // writes it.
                        var xe = XElement.Parse(System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(xmlText)));
                        // Only direct children with the element name from beamYaPgPG(802) become
                        // entries; other child elements are ignored.
                        foreach (var xeItem in xe.Elements(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(802)))
                        {
                            LoginFormInfo lgForm = new LoginFormInfo();
                            lgForm.LoadXml(xeItem);
                            loginDataList.Add(lgForm);
                        }
                        // Sorted by LoginTime descending, so the latest login comes first;
                        // AddLoginFormHistory keeps that order by inserting at index 0.
                        this._UserLoginFormList = loginDataList.OrderByDescending(x => x.LoginTime).ToList();
                    }
                    else
                    {
                        this._UserLoginFormList = new List<LoginFormInfo>();
                    }
                    // AsReadOnly wraps the list rather than copying it, so later Insert and Remove
                    // calls on _UserLoginFormList show through this collection.
                    this._UserLoginFormReadOnlyCollection = this._UserLoginFormList.AsReadOnly();
                }
                return this._UserLoginFormReadOnlyCollection;
            }
        }
        /// <summary>
        /// 保存登录历史
        /// </summary>
        public void SaveLoginFormHistory()
        {
            // The root element takes the same name as the settings key. Entries are written in
            // current list order, so the newest-first order survives a reload.
            XElement xe = new XElement(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(770));
            foreach (var item in this._UserLoginFormList)
            {
                xe.Add(item.ToXml());
            }
            this._Settings.SetValue(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(770), System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(xe.ToString())));
        }
        /// <summary>
        /// 增加登录历史
        /// </summary>
        /// <param name="newLgForm">账户密码元素</param>
        public void AddLoginFormHistory(LoginFormInfo newLgForm)
        {
            // Accounts are matched by exact, case-sensitive string comparison. Adding an account
            // that is already listed replaces its entry instead of duplicating it.
            var oldLgForm = this._UserLoginFormList.FirstOrDefault(x => x.Account == newLgForm.Account);
            if (oldLgForm != null)
            {
                this._UserLoginFormList.Remove(oldLgForm);
            }
            // Inserting at index 0 moves the account to the front: adding "b" to [a, b, c] gives
            // [b, a, c].
            this._UserLoginFormList.Insert(0, newLgForm);
            // Each add writes the whole history back to the settings at once.
            this.SaveLoginFormHistory();
        }
        /// <summary>
        /// 删除登录历史
        /// </summary>
        /// <param name="account">账户</param>
        public void DeleteLoginFormHistory(string account)
        {
            // A null or blank account returns without saving.
            if (string.IsNullOrWhiteSpace(account))
            {
                return;
            }
            var oldLgForm = this._UserLoginFormList.FirstOrDefault(x => x.Account == account);
            if (oldLgForm != null)
            {
                this._UserLoginFormList.Remove(oldLgForm);
            }
            // Saves even when no entry matched, rewriting the unchanged list.
            this.SaveLoginFormHistory();
        }
    }
}
