/*
 * Switches a single content grid between two record views with radio buttons. Each Checked handler
 * clears gdContent and adds the chosen control. The controls are kept in fields, so their filters
 * and results survive switching back and forth. The in/out control is built on first selection,
 * while the nested-area control is built when the field is initialised.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls.RecordSetting
{
    /// <summary>
    /// RecordViewControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordViewControl : UserControl
    {
        /// <summary>
        /// 标志性进出记录控件
        /// </summary>
        InOutRecordControl _InOutRecordControl=null;
        /// <summary>
        /// 嵌套区域进离记录控件
        /// </summary>
        NestAreaInOutRecordControl _NestAreaInOutRecordControl=new NestAreaInOutRecordControl();
        public RecordViewControl()
        {
            InitializeComponent();
            this.rbInOutRecord.Checked += new RoutedEventHandler(RbInOutRecord_Checked);
            this.rbNestInOutRecord.Checked += new RoutedEventHandler(RbNestInOutRecord_Checked);
            // Setting IsChecked after the handlers are attached raises Checked, so the in/out view
            // is shown at start-up; in the other order the grid would start empty.
            this.rbInOutRecord.IsChecked = true;
        }
        /// <summary>
        /// 选择标志点数据集记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RbInOutRecord_Checked(object sender, RoutedEventArgs e)
        {
            // Clearing first leaves exactly one view in the grid and frees the control before it
            // is added again.
            this.gdContent.Children.Clear();
            if (this._InOutRecordControl == null)
            {
                this._InOutRecordControl = new InOutRecordControl();
            }
            this.gdContent.Children.Add(this._InOutRecordControl);
        }
        /// <summary>
        /// 嵌套区域进离记录数据集记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void RbNestInOutRecord_Checked(object sender, RoutedEventArgs e)
        {
            this.gdContent.Children.Clear();
            if (this._NestAreaInOutRecordControl == null)
            {
                this._NestAreaInOutRecordControl = new NestAreaInOutRecordControl();
            }
            this.gdContent.Children.Add(this._NestAreaInOutRecordControl);

        }
    }
}
