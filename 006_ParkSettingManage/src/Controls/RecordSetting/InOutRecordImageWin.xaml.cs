using Framework.Utils.Extensions;
using Framework.Utils.Helpers;
using ParkSetting.Common;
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
        /// Shows a record's entry and exit photos. Either path may be empty; an empty exit path
        /// hides the exit image entirely, while an empty entry path just leaves the entry image
        /// blank.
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
            // A stored path with a leading backslash would make Path.Combine treat it as rooted
            // and drop the image root, so it is stripped first.
            if (path.StartsWith("\\"))
            {
                path = path.Substring(1);
            }
            string imagePath = System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, path);
            // A missing file is skipped silently and the image stays empty rather than failing.
            if (System.IO.File.Exists(imagePath))
            {
                this.imgEnterImage.Source =
                    ImageHelper.LoadBitmapByFileName(imagePath);
            }
        }
        private void LoadExitImage(string path)
        {
            if (path.StartsWith("\\"))
            {
                path = path.Substring(1);
            }
            string imagePath = System.IO.Path.Combine(ShareData.Parkinfo.ImagePath, path);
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
