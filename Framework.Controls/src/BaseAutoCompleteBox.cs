using System.Windows.Controls;

namespace Framework.Controls
{
    /// <summary>
    /// 自动完成输入框：可输入的下拉框，输入时按前缀匹配 ItemsSource 中的项。
    /// </summary>
    public class BaseAutoCompleteBox : ComboBox
    {
        public BaseAutoCompleteBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = true;
        }
    }
}
