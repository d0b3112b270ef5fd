/*
 * Shows the current parking lot's vehicle-type fee rules in an upper grid and, for the selected
 * rule, its per-area fee rules in a lower grid. Both grids are bound once in the constructor to
 * observable collections, so every reload clears and refills those same collections. Selecting an
 * upper row drives the lower grid, and edit windows open modally, with a grid reloaded only when
 * the dialog returns true. Write actions check the logged-in user against a permission code, then
 * require a selection, and deletions also ask for confirmation. Holiday settings and a fee test
 * window are reached from here too.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using Common.Entities;
using Common.Services;
using Common.Utilities.Helpers;
namespace ParkSettingManage.Controls.CarManageSetting
{
    /// <summary>
    /// Carries a success flag, a message text and an untyped data payload.
    /// </summary>
    public class PayStatus
    {
        public bool result { get; set; }
        public string msg { get; set; }
        public object data { get; set; }
    }


    /// <summary>
    /// [车型规则]
    /// </summary>
    public partial class FeeRuleExSettingControl : UserControl
    {
        //是否首次时载入该界面标识
        bool isLoaded = false;
        /// <summary>
        /// Backing list for the upper grid; it is bound once in the constructor, so LoadData must
        /// clear and refill this same instance rather than replace it, or the grid would stop
        /// seeing updates.
        /// </summary>
        ObservableCollection<ParkCarTypeFeeRuleEX> _FeeRuleExes = new ObservableCollection<ParkCarTypeFeeRuleEX>();
        /// <summary>
        /// Backing list for the lower grid, holding only the area rules of whichever vehicle-type
        /// rule was last passed to LoadAreaFeeRuleData.
        /// </summary>
        ObservableCollection<ParkAreaFeeRuleEX> _ParkAreaFeeRuleEXs = new ObservableCollection<ParkAreaFeeRuleEX>();

        public FeeRuleExSettingControl()
        {
            InitializeComponent();
            dgModels.ItemsSource = _FeeRuleExes;
            dgAreaFeerule.ItemsSource = _ParkAreaFeeRuleEXs;

            // Data is loaded on Loaded, not in the constructor; Loaded can fire again when the
            // control is re-added to the visual tree, which is why the handler guards with
            // isLoaded.
            this.Loaded += FeeRuleManageControl_Loaded;
        }

        //加载界面时加载规则数据
        private void FeeRuleManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            //如果已经加载过就不再重新加载界面控件及数据的初始化工作了。  
            if (isLoaded)
                return;
            isLoaded = true;

            LoadData();





        }

        private void LoadData()
        {
            // Clearing the area list too means that after any reload the lower grid stays empty
            // until an upper row is selected again, since SelectionChanged ignores a null
            // selection.
            _FeeRuleExes.Clear();
            _ParkAreaFeeRuleEXs.Clear();

            // Only rules of the current parking lot, keyed by ShareData.Parkinfo.PKID, are
            // fetched.
            List<ParkCarTypeFeeRuleEX> CarTypeFeeRuleEXs = ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByParkingID(ShareData.Parkinfo.PKID);
            foreach (ParkCarTypeFeeRuleEX model in CarTypeFeeRuleEXs)
            {

                // Each enum value is turned into its description text and stored on the matching
                // Str property, so the row carries readable text alongside the raw value.
                model.StrCrossRegionalRule = EnumHelper.GetDescription(model.CrossRegionalRule);
                model.StrCrossUnitDayPattern = EnumHelper.GetDescription(model.CrossUnitDayPattern);
                model.StrCrossUnitDayRule = EnumHelper.GetDescription(model.CrossUnitDayRule);
                _FeeRuleExes.Add(model);
            }


        }


        private void LoadAreaFeeRuleData(ParkCarTypeFeeRuleEX rule)
        {

            _ParkAreaFeeRuleEXs.Clear();
            // Area rules are fetched by the parent rule's RecordID; each one then costs a separate
            // ParkAreaServices lookup to fill AreaName, which keeps its loaded value when the area
            // is not found.
            List<ParkAreaFeeRuleEX> feeRules = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(rule.RecordID);
            foreach (ParkAreaFeeRuleEX feerule in feeRules)
            {
                ParkArea area = ParkAreaServices.QueryByRecordId(feerule.PKAreaID);
                if (area != null)
                {
                    feerule.AreaName = area.AreaName;
                }
                feerule.StrCrossPhaseRegionalRule = EnumHelper.GetDescription(feerule.CrossPhaseRegionalRule);

                _ParkAreaFeeRuleEXs.Add(feerule);
            }

        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Each write action first checks the logged-in user against a permission code; adding
            // a vehicle-type rule and adding an area rule use the same code, as do the matching
            // modify pair and delete pair.
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020301"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            FeeRuleExEditWin win = new FeeRuleExEditWin();
            win.Owner = ShareData.MainWindow;
            // The grid is reloaded only when the modal edit window closes with a true result;
            // cancelling leaves the list as it was.
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnModify_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020302"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            ParkCarTypeFeeRuleEX model = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
            {
                MessageHelper.Show("请选择要修改的项");
                return;
            }
            FeeRuleExEditWin win = new FeeRuleExEditWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadData();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {

            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020303"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            ParkCarTypeFeeRuleEX model = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的项");
                return;
            }
            // Deletion needs an explicit Yes; the list is then reloaded from the service, so the
            // grid shows whatever the delete left behind.
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            ParkCarTypeFeeRuleEXServices.Delete(model.RecordID);
            LoadData();




        }

        /// <summary>
        /// Drives the lower grid: every non-null selection reloads the area rules of that
        /// vehicle-type rule, while a null selection, such as during a Clear, leaves the lower grid
        /// untouched.
        /// </summary>
        private void dgModels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParkCarTypeFeeRuleEX model = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
                return;

            LoadAreaFeeRuleData(model);



        }

        private void btnAddAreaRule_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020301"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            // An area rule belongs to a vehicle-type rule, so the upper selection is required and
            // is passed to the edit window as the parent.
            ParkCarTypeFeeRuleEX model = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (model == null)
            {
                MessageHelper.Show("请先选择车型规则");
                return;
            }
            AreaFeeRuleEditWin win = new AreaFeeRuleEditWin(model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadAreaFeeRuleData(model);
            }
        }

        private void btnModifyAreaRule_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020302"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            ParkCarTypeFeeRuleEX rule = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            // Unlike add, a missing selection here returns with no message, so a double-click with
            // nothing selected stays quiet.
            if (rule == null)
                return;

            ParkAreaFeeRuleEX model = dgAreaFeerule.SelectedItem as ParkAreaFeeRuleEX;
            if (model == null)
                return;
            AreaFeeRuleEditWin win = new AreaFeeRuleEditWin(rule, model);
            win.Owner = ShareData.MainWindow;
            if (win.ShowDialog().Value)
            {
                LoadAreaFeeRuleData(rule);
            }
        }

        private void btnDeleteAreaRule_Click(object sender, RoutedEventArgs e)
        {
            if (!SysRoleAuthorizeServices.CheckUserAuthorize(ShareData.LoginUser.RecordID, "PK01020303"))
            {
                MessageHelper.Show("你无权进行此操作");
                return;
            }
            ParkCarTypeFeeRuleEX rule = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (rule == null)
                return;

            ParkAreaFeeRuleEX model = dgAreaFeerule.SelectedItem as ParkAreaFeeRuleEX;
            if (model == null)
            {
                MessageHelper.Show("请选择要删除的项");
                return;
            }
            if (MessageHelper.MessageYesNo(ShareData.MainWindow, "确定要删除选中的项么？") != MessageBoxResult.Yes)
            {
                return;
            }
            ParkAreaFeeRuleEXServices.Delete(model.RecordID);
            // After deleting, only the lower grid is reloaded, for the still-selected parent rule.
            LoadAreaFeeRuleData(rule);
        }

        private void btnRefreshAreaRule_Click(object sender, RoutedEventArgs e)
        {
            ParkCarTypeFeeRuleEX rule = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (rule == null)
                return;

            LoadAreaFeeRuleData(rule);
        }

        private void DgModels_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The modify handlers do not read their sender or event arguments, so passing null
            // runs the same permission and selection checks as the Modify button.
            btnModify_Click(null, null);
        }

        private void DgAreaFeerule_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            btnModifyAreaRule_Click(null, null);
        }

        private void btnHoliday_Click(object sender, RoutedEventArgs e)
        {
            // The first holiday record of the parking lot is handed to the settings window; the
            // dialog result is ignored and nothing on this control is reloaded.
            ParkHolidayDate holiday = ParkHolidayDateServices.QueryFirstParkHolidayDateByParkingID(ShareData.Parkinfo.PKID);
            HolidaySettingWin win = new HolidaySettingWin(holiday);
            win.Owner = ShareData.MainWindow;
            win.ShowDialog();

        }







        private void btnTestFee_Click(object sender, RoutedEventArgs e)
        {
            ParkCarTypeFeeRuleEX rule = dgModels.SelectedItem as ParkCarTypeFeeRuleEX;
            if (rule == null)
            {
                return;
            }

            ParkAreaFeeRuleEX model = dgAreaFeerule.SelectedItem as ParkAreaFeeRuleEX;
            if (model == null)
            {
                MessageHelper.Show("请选择要操作的项");
                return;
            }

            // The area rule is read again from the service instead of taken from the grid row, and
            // the first one whose PKAreaID equals the selected row's is used; with the parent rule
            // attached through CarTypeFeeRuleEX, that object is what TestFeeWin receives.
            List<ParkAreaFeeRuleEX> areaFeeruleEXs = ParkAreaFeeRuleEXServices.QueryParkAreaFeeRuleEXByCarTypeFeeRuleID(rule.RecordID);

            ParkAreaFeeRuleEX areaFeeruleEX = areaFeeruleEXs.Find(a => (a.PKAreaID == model.PKAreaID));



            areaFeeruleEX.CarTypeFeeRuleEX = rule;

            TestFeeWin win = new TestFeeWin(areaFeeruleEX);
            win.Owner = ShareData.MainWindow;

            win.ShowDialog();
        }


    }
}
