/*
 * Backs a dialog that edits one gate's pass-in/pass-out time rules: seven weekday rules (RuleType
 * 0) shown in paired start/end pickers with an allow checkbox, and date-specific custom rules
 * (RuleType 1) listed in a grid. The constructor sets picker defaults, binds the grid and then
 * calls LoadData, which overwrites the defaults with stored rules. Add and remove only change the
 * in-memory grid collection. Save snapshots every stored rule, deletes both types, writes the
 * current form, and puts the snapshot back if a write fails.
 */
using Common.Core;
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Framework.Utils;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// GateInOutRuleWin.xaml 的交互逻辑
    /// </summary>
    public partial class GateInOutRuleWin : BaseWindow
    {
        /// <summary>
        /// Gate being edited; its GateID scopes every query, delete and insert below.
        /// </summary>
        ParkGate _Model = null;
        public GateInOutRuleWin(ParkGate gate)
        {
            InitializeComponent();
            this._Model = gate;
            dtDate.SelectedDate = DateTime.Now.Date;
            dtStartTime.Value = DateTime.Now.Date;
            // Defaults span the whole day: midnight plus one day minus one second gives 23:59:59.
            dtEndtime.Value = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            dtStart7.Value = dtStart1.Value = dtStart2.Value = dtStart3.Value = dtStart4.Value = dtStart5.Value = dtStart6.Value = DateTime.Now.Date;
            dtEnd7.Value = dtEnd1.Value = dtEnd2.Value = dtEnd3.Value = dtEnd4.Value = dtEnd5.Value = dtEnd6.Value = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            // Bound before LoadData so the rows it adds, and later adds and removes, show in the
            // grid.
            dgRule.ItemsSource = userCustomrule;
            this.LoadData();
        }

        /// <summary>
        /// Custom RuleType 1 rules, edited only in memory until btnSave_Click writes them.
        /// </summary>
        ObservableCollection<ParkGateIOTime> userCustomrule = new ObservableCollection<ParkGateIOTime>();
        void LoadData()
        {
            userCustomrule.Clear();
            List<ParkGateIOTime> newslist = ParkGateServices.QueryGateIOTimeByRuleType(this._Model.GateID, 1);
            foreach (var item in newslist)
            {
                userCustomrule.Add(item);
            }
            // Weekday rules are matched to pickers by WeekIndex; a day with no stored row keeps
            // the constructor's default times.
            List<ParkGateIOTime> oldlist = ParkGateServices.QueryGateIOTimeByRuleType(this._Model.GateID, 0);
            foreach (var item in oldlist)
            {
                switch (item.WeekIndex)
                {
                    // WeekIndex 0 fills the controls suffixed 7, while 1 to 6 fill the matching
                    // suffix; any other index is ignored.
                    case 0:
                        // The stored "HH:mm:ss" text gets a fixed date prefix so DateTime.Parse
                        // yields a value whose time part is the stored time; the date part is
                        // never saved back.
                        dtStart7.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
                        dtEnd7.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
                        // Checked means InOutState 0; btnSave_Click applies the inverse mapping.
                        this.chkAllow7.IsChecked = item.InOutState == 0;
                        break;
                    case 1:
                        dtStart1.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
                        dtEnd1.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
                        this.chkAllow1.IsChecked = item.InOutState == 0;
                        break;
                    case 2:
                        dtStart2.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
                        dtEnd2.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
                        this.chkAllow2.IsChecked = item.InOutState == 0;
                        break;
                    case 3:
                        dtStart3.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
                        dtEnd3.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
                        this.chkAllow3.IsChecked = item.InOutState == 0;
                        break;
                    case 4:
                        dtStart4.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
                        dtEnd4.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
                        this.chkAllow4.IsChecked = item.InOutState == 0;
                        break;
                    case 5:
                        dtStart5.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
                        dtEnd5.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
                        this.chkAllow5.IsChecked = item.InOutState == 0;
                        break;
                    case 6:
                        dtStart6.Value = DateTime.Parse("2018-5-19 " + item.StartTime);
                        dtEnd6.Value = DateTime.Parse("2018-5-19 " + item.EndTime);
                        this.chkAllow6.IsChecked = item.InOutState == 0;
                        break;
                    default:
                        break;
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The snapshot of both rule types must be taken before the deletes below, or
            // RestoreIOTime would have nothing to put back.
            List<ParkGateIOTime> oldRules = ParkGateServices.QueryGateIOTimeByRuleType(this._Model.GateID, 0);
            oldRules.AddRange(ParkGateServices.QueryGateIOTimeByRuleType(this._Model.GateID, 1));
            ParkGateServices.DelIOTimeByRuleType(this._Model.GateID, 0);
            ParkGateServices.DelIOTimeByRuleType(this._Model.GateID, 1);
            List<ParkGateIOTime> timelist = new List<ParkGateIOTime>();
            // The loop index becomes WeekIndex with the same mapping LoadData uses, so index 0
            // reads the controls suffixed 7 and a load-then-save keeps each day in its place.
            for (int i = 0; i < 7; i++)
            {
                ParkGateIOTime rule = new ParkGateIOTime();
                switch (i)
                {
                    case 0:
                        rule.EndTime = dtEnd7.Value.Value.ToString("HH:mm:ss");
                        rule.StartTime = dtStart7.Value.Value.ToString("HH:mm:ss");
                        // Checked becomes 0, unchecked 1.
                        rule.InOutState = chkAllow7.IsChecked.Value ? 0 : 1;
                        break;
                    case 1:
                        rule.EndTime = dtEnd1.Value.Value.ToString("HH:mm:ss");
                        rule.StartTime = dtStart1.Value.Value.ToString("HH:mm:ss");
                        rule.InOutState = chkAllow1.IsChecked.Value ? 0 : 1;
                        break;
                    case 2:
                        rule.EndTime = dtEnd2.Value.Value.ToString("HH:mm:ss");
                        rule.StartTime = dtStart2.Value.Value.ToString("HH:mm:ss");
                        rule.InOutState = chkAllow2.IsChecked.Value ? 0 : 1;
                        break;
                    case 3:
                        rule.EndTime = dtEnd3.Value.Value.ToString("HH:mm:ss");
                        rule.StartTime = dtStart3.Value.Value.ToString("HH:mm:ss");
                        rule.InOutState = chkAllow3.IsChecked.Value ? 0 : 1;
                        break;
                    case 4:
                        rule.EndTime = dtEnd4.Value.Value.ToString("HH:mm:ss");
                        rule.StartTime = dtStart4.Value.Value.ToString("HH:mm:ss");
                        rule.InOutState = chkAllow4.IsChecked.Value ? 0 : 1;
                        break;
                    case 5:
                        rule.EndTime = dtEnd5.Value.Value.ToString("HH:mm:ss");
                        rule.StartTime = dtStart5.Value.Value.ToString("HH:mm:ss");
                        rule.InOutState = chkAllow5.IsChecked.Value ? 0 : 1;
                        break;
                    case 6:
                        rule.EndTime = dtEnd6.Value.Value.ToString("HH:mm:ss");
                        rule.StartTime = dtStart6.Value.Value.ToString("HH:mm:ss");
                        rule.InOutState = chkAllow6.IsChecked.Value ? 0 : 1;
                        break;
                }
                rule.GateID = this._Model.GateID;
                // RuleType 0 is what LoadData's second query reads back; RuleDate here only
                // records when the rule was saved.
                rule.RuleDate = DateTime.Now;
                rule.RuleType = 0;
                rule.WeekIndex = i;
                timelist.Add(rule);
            }
            if (timelist != null && timelist.Count > 0)
            {
                // On a false result the rules are restored, a warning is shown, and the return
                // leaves the dialog open.
                var suss = ParkGateServices.AddIOTime(timelist);
                if (!suss)
                {
                    RestoreIOTime(oldRules);
                    MessageHelper.Show("设置通道规则失败",MessageType.Warning);
                    return;
                }
            }
            // Custom rules go in after the weekday rules; a failure here also restores, which
            // deletes the weekday rows just inserted.
            if (userCustomrule != null && userCustomrule.Count > 0)
            {
                var suss = ParkGateServices.AddIOTime(userCustomrule.ToList());
                if (!suss)
                {
                    RestoreIOTime(oldRules);
                    MessageHelper.Show("设置通道规则失败", MessageType.Warning);
                    return;
                }
            }

            // Reached only when every insert succeeded; setting DialogResult closes the dialog.
            this.DialogResult = true;
        }

        /// <summary>
        /// Deletes both rule types first so nothing from the failed save remains, then re-inserts
        /// the snapshot, or leaves the gate with no rules if the snapshot was empty.
        /// </summary>
        private void RestoreIOTime(List<ParkGateIOTime> oldRules)
        {
            ParkGateServices.DelIOTimeByRuleType(this._Model.GateID, 0);
            ParkGateServices.DelIOTimeByRuleType(this._Model.GateID, 1);
            if (oldRules.Count > 0)
            {
                ParkGateServices.AddIOTime(oldRules);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing, so any grid additions or removals are discarded.
            this.DialogResult = false;
        }

        /// <summary>
        /// Only one custom rule is allowed per date. For example, a second add on a date already in
        /// the grid shows a warning and adds nothing; otherwise start 08:00 and end 18:00 are
        /// stored as "08:00:00" and "18:00:00".
        /// </summary>
        private void BtnAddRule_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in userCustomrule)
            {
                if (item.RuleDate == this.dtDate.SelectedDate.Value.Date)
                {
                    MessageHelper.Show("已经存在该日期的规则", MessageType.Warning);
                    return;
                }
            }
            ParkGateIOTime rule = new ParkGateIOTime();
            rule.GateID = this._Model.GateID;
            rule.RuleDate = this.dtDate.SelectedDate.Value;
            rule.RuleType = 1;
            rule.EndTime = this.dtEndtime.Value.Value.ToString("HH:mm:ss");
            rule.InOutState = chkCustomRuleAllow.IsChecked.Value ? 0 : 1;
            rule.StartTime = this.dtStartTime.Value.Value.ToString("HH:mm:ss");
            // WeekIndex is not used for custom rules; LoadData sends every RuleType 1 row to the
            // grid regardless of it.
            rule.WeekIndex = 0;
            userCustomrule.Add(rule);
        }

        /// <summary>
        /// The remove button sits in a grid row, so its DataContext is that row's rule; the removal
        /// is only in memory until Save.
        /// </summary>
        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }
            var rule = btn.DataContext as ParkGateIOTime;
            if (rule == null)
                return;
            userCustomrule.Remove(rule);
        }
    }
}
