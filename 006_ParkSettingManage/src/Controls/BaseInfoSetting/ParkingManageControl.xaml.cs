/*
 * Shows and edits the settings of the current park. On each load it reads the park again through
 * ParkingServices, copies the result into the shared ShareData.Parkinfo and fills the text boxes.
 * Saving copies the shared object, overwrites the copy with the boxes' values and writes it
 * through ParkingServices.Update; only on success is the copy written back into the shared object.
 * Reset repeats the load, which discards unsaved edits.
 */
using Common.Core.Security;
using Common.Entities;
using Common.Services;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using ParkSetting.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.BaseInfoSetting
{
    /// <summary>
    /// 停车场管理：显示并修改当前车场(ShareData.Parkinfo)的设置
    /// </summary>
    public partial class ParkingManageControl : UserControl
    {
        public ParkingManageControl()
        {
            InitializeComponent();
            // The page is re-added on every tab switch, so each visit shows the stored settings.
            this.Loaded += ParkingManageControl_Loaded;
        }

        void ParkingManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            BaseParkinfo park = ShareData.Parkinfo;
            // With no current park the boxes keep whatever they held; Save checks the same
            // condition.
            if (park == null)
            {
                return;
            }
            // The area editor and the area delete change the total of bays in the database only, so the
            // shared park is read again from there (keeping the Village loaded at login).
            BaseParkinfo stored = ParkingServices.QueryAllParking().Find(p => p.PKID == park.PKID);
            stored.Village = park.Village;
            // The reloaded values go into the existing object rather than replacing it, so every
            // holder of ShareData.Parkinfo sees them.
            CloneUtil.Clone(park, stored);
            txtPKName.Text = park.PKName;
            // PKNo is only displayed here; Save does not read this box, so the stored number is
            // kept.
            txtPKNo.Text = park.PKNo;
            // Numeric fields are shown with ToString and read back with ToInt on save.
            txtCarBitNum.Text = park.CarBitNum.ToString();
            txtCarBitNumLeft.Text = park.CarBitNumLeft.ToString();
            txtLinkMan.Text = park.LinkMan;
            txtMobile.Text = park.Mobile;
            txtAddress.Text = park.Address;
            txtImagePath.Text = park.ImagePath;
            txtDataSaveDays.Text = park.DataSaveDays.ToString();
            txtPictureSaveDays.Text = park.PictureSaveDays.ToString();
            txtPlatformIP.Text = park.PlatformIP;
            txtPlatformPort.Text = park.PlatformPort.ToString();
            txtPlatformMqttIP.Text = park.PlatformMqttIP;
            txtPlatformMqttPort.Text = park.PlatformMqttPort.ToString();
        }

        private void btnChooseImagePath_Click(object sender, RoutedEventArgs e)
        {
            OpenFolderDialog dlg = new OpenFolderDialog();
            dlg.Title = "选择图片路径";
            // ShowDialog returns bool?; comparing with true skips both cancel (false) and null, so
            // the old path is kept.
            if (dlg.ShowDialog() == true)
            {
                txtImagePath.Text = dlg.FolderName;
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (ShareData.Parkinfo == null)
            {
                return;
            }
            // Only the name is required; the other boxes are saved as typed, with numbers going
            // through ToInt.
            if (txtPKName.Text.IsEmpty())
            {
                MessageHelper.Show("车场名称不能为空", MessageType.Warning);
                return;
            }
            // Edited on a copy, so a failed save leaves ShareData.Parkinfo as it was.
            BaseParkinfo model = new BaseParkinfo();
            // Starting from a copy of the shared park keeps the fields this page does not edit,
            // such as PKID, PKNo and Village, at their current values.
            CloneUtil.Clone(model, ShareData.Parkinfo);
            model.PKName = txtPKName.Text.Trim();
            model.CarBitNum = txtCarBitNum.Text.ToInt();
            model.CarBitNumLeft = txtCarBitNumLeft.Text.ToInt();
            model.LinkMan = txtLinkMan.Text.Trim();
            model.Mobile = txtMobile.Text.Trim();
            model.Address = txtAddress.Text.Trim();
            model.ImagePath = txtImagePath.Text.Trim();
            model.DataSaveDays = txtDataSaveDays.Text.ToInt();
            model.PictureSaveDays = txtPictureSaveDays.Text.ToInt();
            model.PlatformIP = txtPlatformIP.Text.Trim();
            model.PlatformPort = txtPlatformPort.Text.ToInt();
            model.PlatformMqttIP = txtPlatformMqttIP.Text.Trim();
            model.PlatformMqttPort = txtPlatformMqttPort.Text.ToInt();
            try
            {
                if (!ParkingServices.Update(model))
                {
                    // A false result leaves ShareData.Parkinfo untouched, because the copy back
                    // below is skipped.
                    MessageHelper.Show("保存车场信息失败", MessageType.Error);
                    return;
                }
                // The shared object is updated in place; the pages and windows holding it see the
                // new values.
                CloneUtil.Clone(ShareData.Parkinfo, model);
                MessageHelper.Show("保存成功");
            }
            catch (Exception ex)
            {
                // The exception is logged and shown, and the shared park still holds the values it
                // had before the save.
                ShareData.Loger.Error(ex);
                MessageHelper.Show("保存车场信息失败:" + ex.Message, MessageType.Error);
            }
        }
    }
}
