using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Framework.Controls
{
    /// <summary>
    /// 页签按钮：同一父容器中的按钮一次只有一个选中，再次点击选中的按钮不会取消选中。
    /// 外观为普通的切换按钮。
    /// </summary>
    public class ImageCurToggleButton : RadioButton
    {
        static ImageCurToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageCurToggleButton), new FrameworkPropertyMetadata(typeof(ToggleButton)));
        }
    }
}
