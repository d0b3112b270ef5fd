/*
 * Shows a vehicle's entry and exit snapshots in a window. The constructor hides the exit image
 * when its path is empty. It then loads each non-empty path through a loader that resolves the
 * path against the current park's image folder and skips files that are not on disk.
 */
using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using ParkSettingManage.Converters;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    ///InOutRecordImageWin.xaml 的交互逻辑
    /// </summary>
    public partial class InOutRecordImageWin : Framework.Controls.BaseWindow
    {
        /// <summary>
        /// Either path may be empty. An empty entry path leaves the entry image blank but visible,
        /// while an empty exit path collapses the exit image.
        /// </summary>
        public InOutRecordImageWin(string enterImagePath, string exitimagepath)
        {
            InitializeComponent();

            if (exitimagepath.IsEmpty())
            {
                this.imgExitImage.Visibility = Visibility.Collapsed;
            }

            if (!enterImagePath.IsEmpty())
            {
                this.LoadEnterImage(enterImagePath);
            }

            if (!exitimagepath.IsEmpty())
            {
                this.LoadExitImage(exitimagepath);
            }
        }
        private void LoadEnterImage(string path)
        {
            // The stored path is combined with the current park's ImagePath; when the resulting
            // file does not exist, the image source stays unset instead of raising an error.
            string imagePath = ImageConverter.ToImageFile(ShareData.Parkinfo.ImagePath, path);
            if (System.IO.File.Exists(imagePath))
            {
                this.imgEnterImage.Source =
                    ImageHelper.LoadBitmapByFileName(imagePath);
            }
        }
        private void LoadExitImage(string path)
        {
            // Uses the same resolution as the entry image, applied to the exit image control.
            string imagePath = ImageConverter.ToImageFile(ShareData.Parkinfo.ImagePath, path);
            if (System.IO.File.Exists(imagePath))
            {
                this.imgExitImage.Source =
                    ImageHelper.LoadBitmapByFileName(imagePath);
            }
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
