/*
 * A modal dialog for adding or editing one department. It checks that the name and number are
 * filled in, then writes them together with the remark and the current village's CPID into a
 * department object. It saves that object through BaseDeptServices and closes with DialogResult
 * true only when the save succeeds. After an add, the caller reads the new object from _Dept.
 */
using Common.Entities;
using Common.Services;
using Common.Utilities;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// DeptEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class DeptEditWin
    {
        /// <summary>
        /// Public so the opener can read the saved department after ShowDialog returns true; after
        /// a successful add it points to the newly created object.
        /// </summary>
        public BaseDept _Dept = null;
        BaseDept _ParentDept = null;
        /// <summary>
        /// With no dept the dialog adds a new department; with a dept it edits that object in
        /// place. The parent only fills the read-only parent field and sets MasterID on save.
        /// </summary>
        public DeptEditWin(BaseDept dept = null, BaseDept parentDept = null)
        {
            InitializeComponent();
            _Dept = dept;
            _ParentDept = parentDept;
            if (parentDept != null)
            {
                txtSjName.Text = parentDept.DeptName;
            }
            if (dept != null)
            {
                txtAreaName.Text = dept.DeptName;
                txtAreaNo.Text = dept.DeptNo;
                txtRemark.Text = dept.Remark;
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The name is checked before the number, so when both are blank only the name error is
            // shown and nothing is saved.
            if (txtAreaName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入部门名称", MessageType.Error);
                return;
            }
            if (txtAreaNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入部门编号", MessageType.Error);
                return;
            }
            if (_Dept != null)
            {
                // The values are written straight into the object the caller passed in, so a tree
                // bound to it shows the new text without reloading.
                _Dept.DeptNo = txtAreaNo.Text;
                _Dept.DeptName = txtAreaName.Text;
                _Dept.Remark = txtRemark.Text;
                // CPID always comes from the shared park info, so on every save the department is
                // stamped with the current village.
                _Dept.CPID = ShareData.Parkinfo.Village.CPID;
                // Without a parent, MasterID keeps whatever value it already had.
                if (_ParentDept != null)
                {
                    _Dept.MasterID = _ParentDept.DeptID;
                }
                if (!BaseDeptServices.Update(_Dept))
                {
                    MessageHelper.Show("修改失败", MessageType.Error);
                    return;
                }
            }
            else
            {
                BaseDept dept = new BaseDept();
                dept.DeptNo = txtAreaNo.Text;
                dept.DeptName = txtAreaName.Text;
                dept.Remark = txtRemark.Text;
                dept.CPID = ShareData.Parkinfo.Village.CPID;
                if (_ParentDept != null)
                {
                    dept.MasterID = _ParentDept.DeptID;
                    // The new department goes into the parent's child collection, so a bound tree
                    // shows it under that parent.
                    _ParentDept.Depts.Add(dept);
                }
                if (!BaseDeptServices.Add(dept))
                {
                    MessageHelper.Show("添加失败", MessageType.Error);
                    return;
                }
                // Stored so the opener can reach the new object through the public field.
                _Dept = dept;
            }
            // Setting DialogResult closes the dialog and makes ShowDialog return true; this is
            // reached only after a successful Update or Add.
            DialogResult = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns false, and nothing has been saved.
            DialogResult = false;
        }
    }
}
