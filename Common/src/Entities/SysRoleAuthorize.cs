using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Common.Entities
{
    /// <summary>
    /// Module right of a role; key RecordID. Table SysRoleAuthorize.
    /// In the role editor it is also a node of the module tree (Parent, Children, IsChecked).
    /// </summary>
    public class SysRoleAuthorize : INotifyPropertyChanged
    {
        private bool _IsChecked;

        public int ID { get; set; }
        public string RecordID { get; set; }
        public string RoleID { get; set; }
        public string ModuleID { get; set; }
        public string ModuleName { get; set; }
        public string ParentID { get; set; }
        public bool IsSystemDefault { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }

        /// <summary>
        /// 上级模块（模块树，不存库）
        /// </summary>
        public SysRoleAuthorize Parent { get; set; }

        /// <summary>
        /// 下级模块（模块树，不存库）
        /// </summary>
        public List<SysRoleAuthorize> Children { get; set; } = new List<SysRoleAuthorize>();

        /// <summary>
        /// 模块树上是否勾选（不存库）；改变时通知界面，级联勾选才能显示出来
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                    }
                }
            }
        }

        /// <summary>
        /// 属性改变通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
