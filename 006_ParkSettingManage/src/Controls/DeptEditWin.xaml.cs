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
        /// Holds the department passed in for editing; after a successful add it holds the new
        /// department, so the caller can read it once the dialog closes.
        /// </summary>
        public BaseDept _Area = null;
        BaseDept _ParentArea = null;
        /// <summary>
        /// With no area the dialog adds a new department; with an area it edits that object in
        /// place. The parent only fills the read-only parent field and sets MasterID on save.
        /// </summary>
        public DeptEditWin(BaseDept area = null, BaseDept parentArea = null)
        {
            InitializeComponent();
            _Area = area;
            _ParentArea = parentArea;
            if (parentArea != null)
            {
                txtSjName.Text = parentArea.DeptName;
            }
            if (area != null)
            {
                txtAreaName.Text = area.DeptName;
                txtAreaNo.Text = area.DeptNo;
                txtRemark.Text = area.Remark;
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Both name and number are required; the first empty one stops the save and the dialog
            // stays open.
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
            if (_Area != null)
            {
                _Area.DeptNo = txtAreaNo.Text;
                _Area.DeptName = txtAreaName.Text;
                _Area.Remark = txtRemark.Text;
                // The park identifier is stamped on every save, so an edited department takes the
                // current park's CPID.
                _Area.CPID = ShareData.Parkinfo.Village.CPID;
                if (_ParentArea != null)
                {
                    _Area.MasterID = _ParentArea.DeptID;
                }
                if (!BaseDeptServices.Update(_Area))
                {
                    MessageHelper.Show("修改失败", MessageType.Error);
                    return;
                }
            }
            else
            {
                BaseDept area = new BaseDept();
                area.DeptNo = txtAreaNo.Text;
                area.DeptName = txtAreaName.Text;
                area.Remark = txtRemark.Text;
                area.CPID = ShareData.Parkinfo.Village.CPID;
                if (_ParentArea != null)
                {
                    area.MasterID = _ParentArea.DeptID;
                    // The new child joins the parent's Depts before the service call, so a failed
                    // add still leaves it in the parent's list.
                    _ParentArea.Depts.Add(area);
                }
                if (!BaseDeptServices.Add(area))
                {
                    MessageHelper.Show("添加失败", MessageType.Error);
                    return;
                }
                // Exposes the created department to the caller only after the add succeeds.
                _Area = area;
            }
            // Setting DialogResult closes the dialog; ShowDialog returns true only on this path.
            DialogResult = true;
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
