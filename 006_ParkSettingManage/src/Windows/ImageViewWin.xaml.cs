using Framework.Controls;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using ParkSetting.Common;
using ParkSettingManage.Converters;
using System;
using System.IO;
using System.Windows;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// 查看图片：显示一张抓拍图片，可另存为 saveName。
    /// </summary>
    public partial class ImageViewWin : BaseWindow
    {
        /// <summary>
        /// 图片的完整路径
        /// </summary>
        private string _FilePath = "";
        private string _SaveName = "";

        /// <param name="imagePath">记录里的图片路径：相对路径按车场图片目录(ShareData.Parkinfo.ImagePath)解析，完整路径原样使用</param>
        /// <param name="saveName">另存时建议的文件名(不含扩展名)，为空时用原文件名</param>
        public ImageViewWin(string imagePath, string saveName)
        {
            InitializeComponent();
            _SaveName = saveName;
            if (!string.IsNullOrEmpty(imagePath))
            {
                // Resolved as in the record grids; a full path stays as it is.
                _FilePath = ImageConverter.ToImageFile(ShareData.Parkinfo.ImagePath ?? "", imagePath);
            }
            // An empty imagePath leaves _FilePath as "", which File.Exists rejects, so the window
            // shows the no-image text and saving is disabled.
            if (File.Exists(_FilePath))
            {
                imgView.Source = ImageHelper.LoadBitmapByFileName(_FilePath);
            }
            else
            {
                txtNoImage.Visibility = Visibility.Visible;
                btnSave.IsEnabled = false;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The extension comes from the source file, so the filter and the proposed name keep
            // its format.
            string ext = Path.GetExtension(_FilePath);
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "图片文件(*" + ext + ")|*" + ext;
            dlg.RestoreDirectory = true;
            // For example, _SaveName "abc" and a source "1.jpg" propose "abc.jpg". An empty
            // _SaveName proposes "1.jpg".
            dlg.FileName = (string.IsNullOrEmpty(_SaveName) ? Path.GetFileNameWithoutExtension(_FilePath) : _SaveName) + ext;
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            try
            {
                // true lets the copy replace a file the user picked in the dialog. A failed copy
                // is reported and the window stays open.
                File.Copy(_FilePath, dlg.FileName, true);
                MessageHelper.Show("保存成功");
            }
            catch (Exception ex)
            {
                MessageHelper.Show("保存图片失败:" + ex.Message);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
