using System.Windows;

namespace Framework.Controls
{
    /// <summary>
    /// 对话框窗口的基类：程序的各个编辑窗口都以它为根。
    /// </summary>
    public class BaseWindow : Window
    {
    }
}
