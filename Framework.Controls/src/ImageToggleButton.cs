using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Framework.Controls
{
    /// <summary>
    /// 图片加文字的菜单按钮：同一父容器中的按钮一次只有一个选中，再次点击选中的按钮不会取消选中。
    /// 外观为普通的切换按钮，内容为图片和文字。
    /// </summary>
    public class ImageToggleButton : RadioButton
    {
        private readonly StackPanel panel = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
        private readonly Image image = new Image { Margin = new Thickness(0, 0, 5, 0) };
        private readonly TextBlock text = new TextBlock { VerticalAlignment = VerticalAlignment.Center };

        static ImageToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageToggleButton), new FrameworkPropertyMetadata(typeof(ToggleButton)));
        }

        public ImageToggleButton()
        {
            panel.Children.Add(image);
            panel.Children.Add(text);
            Content = panel;
            HorizontalContentAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// 图片
        /// </summary>
        public ImageSource ImageSource
        {
            get { return image.Source; }
            set { image.Source = value; }
        }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public double ImageWidth
        {
            get { return image.Width; }
            set { image.Width = value; }
        }

        /// <summary>
        /// 图片高度
        /// </summary>
        public double ImageHeight
        {
            get { return image.Height; }
            set { image.Height = value; }
        }

        /// <summary>
        /// 文字
        /// </summary>
        public string Text
        {
            get { return text.Text; }
            set { text.Text = value; }
        }

        /// <summary>
        /// 内容(图片和文字)四周的留白
        /// </summary>
        public Thickness ContentPadding
        {
            get { return panel.Margin; }
            set { panel.Margin = value; }
        }

        /// <summary>
        /// 文字是否显示
        /// </summary>
        public Visibility IsContentVisibility
        {
            get { return text.Visibility; }
            set { text.Visibility = value; }
        }

        /// <summary>
        /// 图片和文字的排列方向
        /// </summary>
        public Orientation ContentOrientation
        {
            get { return panel.Orientation; }
            set { panel.Orientation = value; }
        }
    }
}
