using System.Windows.Controls;

namespace TFramework.Controls
{
    /// <summary>
    /// 树形列表：按 HierarchicalDataTemplate 展开子项，SelectedItem 为选中的数据项。
    /// </summary>
    public class TreeListView : TreeView
    {
    }
}
