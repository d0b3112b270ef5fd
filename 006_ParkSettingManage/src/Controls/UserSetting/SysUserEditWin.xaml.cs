/*
 * A modal dialog for creating or editing a system user and the roles it holds. The constructor
 * loads every role of the park village's company into a checkbox list, and in edit mode fills the
 * fields and ticks the user's current roles. Save requires a name and at least one ticked role. It
 * builds new role-mapping records from the ticked roles and passes them to Update or Add. On
 * success, _model holds the saved user for the calling control to read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Common.Core.Security;
using Common.Entities;
using Common.Services;
using Common.Utilities;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;

namespace ParkSettingManage.Controls.UserSetting
{
	/// <summary>
	/// SysUserEditWin.xaml 的交互逻辑
	/// </summary>
	public partial class SysUserEditWin : BaseWindow
	{
		/// <summary>
		/// Public so the caller can read the saved user, including a newly generated RecordID,
		/// after ShowDialog returns true.
		/// </summary>
		public SysUser _model = null;
		private ObservableCollection<SysRoles> _SysRoles = new ObservableCollection<SysRoles>();
		public SysUserEditWin(SysUser model =null)
		{
			InitializeComponent();
			_model =model;
			lbRoles.ItemsSource = _SysRoles;
			var roles = SysRolesServies.QuerySysRolesByCompanyId(ShareData.Parkinfo.Village.CPID);
			foreach (var item in roles)
			{
				_SysRoles.Add(item);
			}
			if (_model != null)
			{
				txtName.Text = _model.UserName;
				txtAccount.Text = _model.UserAccount;
				// Maps the fee scale to a combo index as (1 - scale) * 10. A scale of 1.0 gives
				// index 0, and 0.8 gives index 2. UpdateModel applies the inverse.
				cbDisPlayFeeScale.SelectedIndex = ((1 - _model.DisPlayFeeScale) * 10).ToInt();
				List<SysRoles> userRoles = SysRolesServies.QuerySysRolesByUserId(_model.RecordID);
				foreach (var item in userRoles)
				{
					// Only user roles that also appear in the company's role list get ticked; any
					// others are ignored.
					var temp = _SysRoles.Find(s => s.RecordID == item.RecordID);
					if (temp != null)
						temp.IsChecked = true;
				}
			}
			
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (txtName.Text.IsEmpty())
			{
				MessageHelper.Show("请输入名称");
				return;
			}
			var isCheck = false;
			foreach (var item in _SysRoles)
			{
				if (item.IsChecked)
				{
					isCheck =true;
					break;
				}
			}
			if (!isCheck)
			{
				MessageHelper.Show("未关联任何角色");
				return;
			}
			if (_model != null)
			{
				UpdateModel(_model);
				var userRolesMapping = GetSysUserRolesMappings(_model.RecordID);
				var result = SysUserServices.Update(_model, userRolesMapping);
				if (!result)
					MessageHelper.Show("修改失败");
				else
					DialogResult = true;
				return;
			}
			var model = new SysUser();
			// The ID is generated before the mappings are built so that each mapping can reference
			// the new user.
			model.RecordID = GuidGenerator.GetGuidString();
			UpdateModel(model);
			var list = GetSysUserRolesMappings(model.RecordID);
			var flag = SysUserServices.Add(model, list);
			if (!flag)
				MessageHelper.Show("添加失败");
			else
			{
				_model = model;
				DialogResult = true;
			}
				
		}

		/// <summary>
		/// 获取用户角色映射表对象
		/// </summary>
		/// <param name="userId">用户ID</param>
		/// <returns></returns>
		private List<SysUserRolesMapping> GetSysUserRolesMappings(string userId)
		{
			// Every call creates fresh mapping IDs from the ticked roles, so edit mode sends the
			// full current role set.
			var list = new List<SysUserRolesMapping>();
			foreach (var item in _SysRoles)
			{
				if (!item.IsChecked)
					continue;
				var userRolesMap = new SysUserRolesMapping();
				userRolesMap.RecordID = GuidGenerator.GetGuidString();
				userRolesMap.UserRecordID = userId;
				userRolesMap.RoleID = item.RecordID;
				list.Add(userRolesMap);
			}
			return list;
		}

		private void UpdateModel(SysUser model)
		{
			model.UserName = txtName.Text;
			model.UserAccount = txtAccount.Text;
			model.AddUserRecordId = ShareData.LoginUser.RecordID;
			// A blank or whitespace-only field stores an empty string; any other text stores its
			// MD5.Encrypt result.
			model.Password = string.IsNullOrWhiteSpace(txtPassword.Password) ? string.Empty : MD5.Encrypt(txtPassword.Password);
			model.CPID = ShareData.Parkinfo.Village.CPID;
			// Inverse of the constructor mapping: index 2 gives 1 - 0.2 = 0.8.
			model.DisPlayFeeScale = (1 - cbDisPlayFeeScale.SelectedIndex * 0.1).ToDecimal();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

	}
}
