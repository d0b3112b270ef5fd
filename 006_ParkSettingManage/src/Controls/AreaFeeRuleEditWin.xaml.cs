/*
 * Edits one area fee rule that belongs to a car-type fee rule. The constructor fills the area and
 * cross-rule combo boxes. In edit mode it also copies the model's values into the controls and its
 * time periods into the grid collection. Periods and their sub-periods are added, removed and
 * edited only in memory through child dialogs until Save. Save checks that the area has no other
 * rule under the same parent, writes the rule with Add or Update, then writes periods and
 * sub-periods through AddTimePeriod and closes with DialogResult true.
 */
using Common.Entities;
using Common.Services;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Controls;
using Framework.Utils.Helpers;
using Microsoft.Win32;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// AreaFeeRuleEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class AreaFeeRuleEditWin : BaseWindow
    {
        /// <summary>
        /// Null means add mode. After a successful add it holds the newly saved rule, so the caller
        /// can read it.
        /// </summary>
        private ParkAreaFeeRuleEX _model = null;
        /// <summary>
        /// Its RecordID is stored as CarTypeFeeRuleID and scopes the duplicate-area query on save.
        /// </summary>
        private ParkCarTypeFeeRuleEX _parent = null;
        /// <summary>
        /// Bound to dgSpan and read by AddTimePeriod. In edit mode it holds the model's own period
        /// objects, so edits change them in place.
        /// </summary>
        private ObservableCollection<ParkFeeRuleEXTimePeriod> _ParkFeeRuleEXTimePeriods = new ObservableCollection<ParkFeeRuleEXTimePeriod>();
        /// <summary>
        /// Bound to dgMintimespan and holding only the selected period's sub-periods, rebuilt on
        /// each selection change; saving reads each period's SubTimeReriods, not this collection.
        /// </summary>
        private ObservableCollection<ParkFeeRuleEXSubTimePeriod> _ParkFeeRuleEXSubTimePeriods = new ObservableCollection<ParkFeeRuleEXSubTimePeriod>();
        private ObservableCollection<EnumContext> _CrossRules = new ObservableCollection<EnumContext>();
        private ObservableCollection<ParkArea> _ParkAreas = new ObservableCollection<ParkArea>();

        public AreaFeeRuleEditWin(ParkCarTypeFeeRuleEX parent,ParkAreaFeeRuleEX model = null)
        {
            InitializeComponent();

            _parent = parent;
            _model = model;
            cbArea.ItemsSource = _ParkAreas;

            foreach (ParkArea area in ShareData.Areas.Values)
            {
                _ParkAreas.Add(area);
            }
            // Each CalculateParkingFeeRule value becomes an EnumContext. Index 0 is selected so
            // that UpdateModel's cast of SelectedItem has an item in add mode.
            List<EnumContext> fields = EnumHelper.GetEnumContextList(typeof(CalculateParkingFeeRule));
            foreach (EnumContext f in fields)
            {
                _CrossRules.Add(f);
            }
            cbCrossChargeType.ItemsSource = _CrossRules;
            cbCrossChargeType.SelectedIndex = 0;

            dgSpan.ItemsSource = _ParkFeeRuleEXTimePeriods;
            dgMintimespan.ItemsSource = _ParkFeeRuleEXSubTimePeriods;

            if (_model != null)
            {
                LoadTimeData(_model);

                // Matched by AreaID. If no area matches, SelectedItem stays null and Save stops
                // with the select-area message.
                cbArea.SelectedItem = _ParkAreas.Find(a => a.AreaID == _model.PKAreaID);
                cbCrossChargeType.SelectedItem = _CrossRules.Find(c => c.EnumValue == (int)_model.CrossPhaseRegionalRule);
                txtFreeTime.Text = _model.FreeTime.ToString();
                txtMaxFee.Text = _model.MaxFee.ToString();
                // The enum is used as an index. UpdateModel maps index 0 to No and any other index
                // to YES, so the item order must agree with those values.
                cbCrossBbushi.SelectedIndex = (int)_model.CrossTimePeriodFillTime;
                // FeeType is used directly as the cbRuleType index and is read back the same way
                // in UpdateModel.
                cbRuleType.SelectedIndex = _model.FeeType;
                txtRuleText.Text = _model.FeeRuleText;
                // FeeType 1 shows spUseDefineFeerule and hides spDefaultRuleType; any other value
                // does the reverse, matching CbRuleType_SelectionChanged.
                if (_model.FeeType == 1)
                {
                    spDefaultRuleType.Visibility = Visibility.Hidden;
                    spUseDefineFeerule.Visibility = Visibility.Visible;
                }
                else
                {
                    spDefaultRuleType.Visibility = Visibility.Visible;
                    spUseDefineFeerule.Visibility = Visibility.Hidden;
                }
            }
        }
        private void LoadTimeData(ParkAreaFeeRuleEX model)
        {
            // Adds references to the model's period objects, so the grid and model.TimeReriods
            // share the same items.
            foreach (ParkFeeRuleEXTimePeriod t in model.TimeReriods)
            {
                _ParkFeeRuleEXTimePeriods.Add(t);
            }
        }
        private void RemoveAllTimespan(ParkAreaFeeRuleEX model)
        {
            // Works from what the store holds rather than the in-memory list, so periods removed
            // from the grid since loading are deleted too. Each period's sub-periods are found by
            // that period's RecordID.
            List<ParkFeeRuleEXTimePeriod> list = ParkFeeRuleEXTimePeriodServices.QueryParkFeeRuleEXTimePeriodByParkAreaFeeRuleID(model.RecordID);
            foreach (ParkFeeRuleEXTimePeriod f in list)
            {
                ParkFeeRuleEXTimePeriodServices.Delete(f.RecordID);
                List<ParkFeeRuleEXSubTimePeriod> sublist = ParkFeeRuleEXSubTimePeriodServices.QueryParkFeeRuleEXSubTimePeriodByAreaTimePeriodID(f.RecordID);
                foreach (ParkFeeRuleEXSubTimePeriod s in sublist)
                {
                    ParkFeeRuleEXSubTimePeriodServices.Delete(s.RecordID);
                }
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (cbArea.SelectedItem == null)
            {
                MessageHelper.Show("请选择区域");
                return;
            }
            // Periods are required unless rule type index 1 is chosen, which may be saved with an
            // empty grid.
            if (cbRuleType.SelectedIndex != 1)
            {
                if (_ParkFeeRuleEXTimePeriods == null || _ParkFeeRuleEXTimePeriods.Count <= 0)
                {
                    MessageHelper.Show("请添加时段收费规则");
                    return;
                }
            }
            if (_model != null)
            {
                // In edit mode one match is allowed only if it is the rule being edited. For
                // example, switching to an area that already has a rule returns that other rule,
                // the RecordIDs differ, and the save is refused.
                List<ParkAreaFeeRuleEX> list = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByPKAreaID(this._parent.RecordID,(cbArea.SelectedItem as ParkArea).AreaID);
                if (list != null && list.Count > 0)
                {
                    if(list.Count>1)
                    {
                        MessageHelper.Show("该区域已经存在收费规则");
                        return;
                    }
                    if(list[0].RecordID != this._model.RecordID)
                    {
                        MessageHelper.Show("该区域已经存在收费规则");
                        return;
                    }
                }

                UpdateModel(_model);
                // If the update fails, the stored periods are left untouched.
                if (!ParkAreaFeeRuleEXServices.Update(_model))
                {
                    MessageHelper.Show("修改收费规则失败");
                    return;
                }
                // Once the rule is saved, its old time periods and sub-periods are deleted from
                // the store, and AddTimePeriod then re-inserts the edited list.
                RemoveAllTimespan(_model);
                // AddTimePeriod has already shown its error, and DialogResult stays unset, so the
                // window stays open.
                if (!this.AddTimePeriod(_model.RecordID))
                {
                    return;
                }
                DialogResult = true;
            }
            else
            {
                // In add mode any existing rule for this parent and area blocks the save.
                List<ParkAreaFeeRuleEX> list = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByPKAreaID(this._parent.RecordID, (cbArea.SelectedItem as ParkArea).AreaID);
                if (list != null && list.Count > 0)
                {
                    MessageHelper.Show("该区域已经存在收费规则");
                    return;
                }

                ParkAreaFeeRuleEX model = new ParkAreaFeeRuleEX();
                // The RecordID is set before saving because AddTimePeriod writes it into each
                // period's ParkAreaFeeRuleID.
                model.RecordID = GuidGenerator.GetGuidString();
                UpdateModel(model);
                if (!ParkAreaFeeRuleEXServices.Add(model))
                {
                    MessageHelper.Show("添加收费规则失败");
                    return;
                }
                if(!this.AddTimePeriod(model.RecordID))
                {
                    return;
                }

                // Set only after the periods are written.
                _model = model;
                DialogResult = true;
            }
        }
        /// <summary>
        /// areatimeid is the area rule's RecordID. Each period is linked to it and added, then its
        /// sub-periods are linked to the period's RecordID. An exception stops the loop, shows the
        /// message and returns false; rows already added stay written.
        /// </summary>
        private bool AddTimePeriod(string areatimeid)
        {
            try
            {
                foreach (ParkFeeRuleEXTimePeriod timespan in _ParkFeeRuleEXTimePeriods)
                {
                    timespan.ParkAreaFeeRuleID = areatimeid;
                    ParkFeeRuleEXTimePeriodServices.Add(timespan);
                    // A period with no sub-period list is written alone.
                    if(timespan.SubTimeReriods == null)
                    {
                        continue;
                    }
                    foreach (ParkFeeRuleEXSubTimePeriod mintimespan in timespan.SubTimeReriods)
                    {
                        mintimespan.AreaTimePeriodID = timespan.RecordID;
                        ParkFeeRuleEXSubTimePeriodServices.Add(mintimespan);
                    }
                }
            }
            catch(Exception ex)
            {
                MessageHelper.Show("添加时段失败:" + ex.Message);
                return false;
            }
            return true;
        }
        private void UpdateModel(ParkAreaFeeRuleEX model)
        {
            model.CarTypeFeeRuleID = _parent.RecordID;
            model.PKAreaID = (cbArea.SelectedItem as ParkArea).AreaID;
            model.MaxFee = txtMaxFee.Text.ToDecimal();
            model.FreeTime = txtFreeTime.Text.ToInt();
            // Index 0 maps to No and any other index to YES.
            model.CrossTimePeriodFillTime = cbCrossBbushi.SelectedIndex == 0 ? YesOrNo.No : YesOrNo.YES;
            // Casts the selected EnumContext's EnumValue back to CalculateParkingFeeRule, the
            // reverse of the constructor's lookup.
            model.CrossPhaseRegionalRule = (CalculateParkingFeeRule)(cbCrossChargeType.SelectedItem as EnumContext).EnumValue;
            model.FeeType = cbRuleType.SelectedIndex;
            model.FeeRuleText = txtRuleText.Text;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            TimePeriodEditWin win = new TimePeriodEditWin();
            win.Owner = ShareData.MainWindow;
            // ShowDialog returns a nullable bool. The period is added only when it is true.
            if (win.ShowDialog().Value)
            {
                _ParkFeeRuleEXTimePeriods.Add(win._Model);
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            ParkFeeRuleEXTimePeriod p = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (p == null)
            {
                MessageHelper.Show("请选择要删除的项");
                return;
            }
            // Removes the period only from the grid. In edit mode its stored rows go away on save
            // through RemoveAllTimespan.
            _ParkFeeRuleEXTimePeriods.Remove(p);   
        }

        private void BtnAddMin_Click(object sender, RoutedEventArgs e)
        {
            ParkFeeRuleEXTimePeriod p = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (p == null)
            {
                MessageHelper.Show("请先选择时段");
                return;
            }
            SubTimePeriodEditWin win = new SubTimePeriodEditWin();
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                // The list is created on first use. The sub-period goes into the period's list,
                // which is saved, and into the view collection, which is shown.
                if(p.SubTimeReriods == null)
                    p.SubTimeReriods = new List<ParkFeeRuleEXSubTimePeriod>();
                p.SubTimeReriods.Add(win.model);
                _ParkFeeRuleEXSubTimePeriods.Add(win.model);
            }
        }

        private void BtnDeleteMin_Click(object sender, RoutedEventArgs e)
        {
            ParkFeeRuleEXTimePeriod p = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (p == null)
            {
                MessageHelper.Show("请先选择时段");
                return;
            }
            ParkFeeRuleEXSubTimePeriod sub = dgMintimespan.SelectedItem as ParkFeeRuleEXSubTimePeriod;
            if (sub == null)
            {
                MessageHelper.Show("请选择要删除的项");
                return;
            }
            // Removed from both the period's list and the view, mirroring BtnAddMin_Click.
            p.SubTimeReriods.Remove(sub);
            _ParkFeeRuleEXSubTimePeriods.Remove(sub);
        }

        private void DgSpan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
             // Cleared first, so the sub-period grid is empty when no period is selected.
             _ParkFeeRuleEXSubTimePeriods.Clear();
            ParkFeeRuleEXTimePeriod p = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (p == null)
            {
                return;
            }
            // Gives the period an empty list, so later add and delete calls on SubTimeReriods have
            // a list to use.
            if (p.SubTimeReriods == null)
                p.SubTimeReriods = new List<ParkFeeRuleEXSubTimePeriod>();
            foreach (ParkFeeRuleEXSubTimePeriod t in p.SubTimeReriods)
            {
                _ParkFeeRuleEXSubTimePeriods.Add(t);
            }
        }

        private void CbRuleType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The event can fire while the XAML is still loading, before the panel fields are
            // assigned.
            if (spDefaultRuleType == null)
            {
                return;
            }
            if (cbRuleType.SelectedIndex == 1)
            {
                spDefaultRuleType.Visibility = Visibility.Hidden;
                spUseDefineFeerule.Visibility = Visibility.Visible;
            }
            else
            {
                spDefaultRuleType.Visibility = Visibility.Visible;
                spUseDefineFeerule.Visibility = Visibility.Hidden;
            }
        }

        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog FD = new OpenFileDialog();
            FD.Filter = "算费脚本(*.cs)|*.cs;"; //有多个文件类型可打开时，显示可选文件类型列表，注意通配符"*"
            FD.RestoreDirectory = true; //设置对话框在关闭之前始终以当前前目录作为恢复目录
            FD.FilterIndex = 1;//在显示多个文件类型时需要设置此项
            if (FD.ShowDialog().Value == false) return;
            // The path is shown first and then replaced by the file contents decoded as UTF-8. If
            // reading fails, the path text remains.
            txtRuleText.Text = FD.FileName;
            try
            {
                System.IO.Stream stream = FD.OpenFile();
                // The buffer is sized from stream.Length and filled with a single Read call.
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                txtRuleText.Text = Encoding.UTF8.GetString(bytes);
                stream.Close();
            }
            catch
            {
                MessageHelper.Show("读取规则文件失败");
                return;
            }
        }

        private void BtnModify_Click(object sender, RoutedEventArgs e)
        {
            ParkFeeRuleEXTimePeriod model = dgSpan.SelectedItem as ParkFeeRuleEXTimePeriod;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项");
                return;
            }
            // The dialog receives the selected object itself, and its result is not checked.
            TimePeriodEditWin win = new TimePeriodEditWin(model);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();
        }
    }
}
