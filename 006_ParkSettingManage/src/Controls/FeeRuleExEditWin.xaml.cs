/*
 * Edits an existing fee rule, or creates a new one, for one car model and car type in the current
 * parking lot, shown as a dialog. The constructor first calls LoadData to fill the combo box lists
 * and pick default selections. When a record is passed in, the constructor then overwrites the
 * form with that record's values. On save, the form is validated, copied into a record by
 * UpdateModel, and checked against existing rules with the same car model and car type. It is then
 * written through the Update or Add service call, and DialogResult ends the dialog.
 */
using Common.Entities;
using Common.Utilities;
using Common.Utilities.Helpers;
using Common.Services;
using System.Collections.ObjectModel;
using System.Windows;
using Framework.Utils.Helpers;
using Framework.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// FeeRuleExEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class FeeRuleExEditWin : BaseWindow
    {
        /// <summary>
        /// The record being edited; null means the window adds a new rule. After a successful add,
        /// it holds the newly added record.
        /// </summary>
        private ParkCarTypeFeeRuleEX _model=null;

        /// <summary>
        /// Backing lists for the combo boxes. LoadData fills them and binds them as ItemsSource,
        /// and the constructor searches them to turn stored ids and enum values back into
        /// selections.
        /// </summary>
        private ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<ParkCarType> _CarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<EnumContext> _CrossRegionalRules = new ObservableCollection<EnumContext>();
        private ObservableCollection<EnumContext> _CrossUnitDayRules = new ObservableCollection<EnumContext>();
        private ObservableCollection<EnumContext> _CrossUnitDayPatterns = new ObservableCollection<EnumContext>();
        
        public FeeRuleExEditWin(ParkCarTypeFeeRuleEX model=null)
        {
            InitializeComponent();

            _model = model;
            // LoadData must run before the copying below, because the selections are searched for
            // in the lists it fills. The defaults it picks are then overwritten.
            LoadData();
            if (_model != null)
            {
                txtRuleName.Text = _model.FeeRuleDes;

                txtFreeTime.Text = _model.FreeTime.ToString();
                txtMaxFee.Text = _model.MaxFee.ToString();

                cbCarModel.SelectedItem = _CarModels.Find(c => c.CarModelID == _model.CarModelId);
                cbCarType.SelectedItem = _CarTypes.Find(c => c.CarTypeID == _model.CarTypeId);
                cbCrossAreeChType.SelectedItem = _CrossRegionalRules.Find(c => c.EnumValue == (int)_model.CrossRegionalRule);
                cbCrossUtilDayChType.SelectedItem = _CrossUnitDayRules.Find(c => c.EnumValue == (int)_model.CrossUnitDayRule);
                cbCrossDayModel.SelectedItem = _CrossUnitDayPatterns.Find(c => c.EnumValue == (int)_model.CrossUnitDayPattern);
                // The fill-time flag is mapped by index, matching UpdateModel, which reads index 0
                // as No and any other index as Yes.
                cbCrossUtilDayBushi.SelectedIndex = (int)_model.CrossUnitDayFillTime;
            }
        }

        private void LoadData()
        {
            //车型
            var carModels =ParkCarModelServices.QueryByParkingId(ParkSetting.Common.ShareData.Parkinfo.PKID);
            foreach (var item in carModels)
            {
                _CarModels.Add(item);
            }
            //车类
            var carTypes = ParkCarTypeServices.QueryParkCarTypeByParkingId(ParkSetting.Common.ShareData.Parkinfo.PKID);
            foreach (var ct in carTypes)
            {
                //目前只支持月保车和长期车两种车类
                if (ct.BaseTypeID==BaseCarType.MonthlyCar||ct.BaseTypeID==BaseCarType.LongCar)
                {
                    _CarTypes.Add(ct);
                }
            }
            //跨区域计费规则
            var crossRegionalRules =EnumHelper.GetEnumContextList(typeof(CalculateParkingFeeRule));
            foreach (var item in crossRegionalRules)
            {
                _CrossRegionalRules.Add(item);
            }
            //跨天计费规则
            var crossUnitDayRules = EnumHelper.GetEnumContextList(typeof(CalculateParkingFeeRule));
            foreach (var item in crossUnitDayRules)
            {
                _CrossUnitDayRules.Add(item);
            }

            //跨天计费模式
            var crossUnitDayPatterns = EnumHelper.GetEnumContextList(typeof(FeeType));
            foreach (var item in crossUnitDayPatterns)
            {
                _CrossUnitDayPatterns.Add(item);
            }

            cbCarModel.ItemsSource = _CarModels;
            cbCarType.ItemsSource = _CarTypes;
            cbCrossAreeChType.ItemsSource = _CrossRegionalRules;
            cbCrossUtilDayChType.ItemsSource = _CrossUnitDayRules;
            cbCrossDayModel.ItemsSource = _CrossUnitDayPatterns;

            cbCarModel.SelectedIndex = 0;
            // The default car type is the first long-term type. If the filtered list has none, the
            // first entry is selected instead.
            var longCarType = _CarTypes.Find(c => c.BaseTypeID == BaseCarType.LongCar);
            if (longCarType == null)
            {
                cbCarType.SelectedIndex = 0;
            }
            else
            {
                cbCarType.SelectedItem = longCarType;
            }
            cbCrossAreeChType.SelectedIndex = 0;
            cbCrossUtilDayChType.SelectedIndex = 0;
            cbCrossDayModel.SelectedIndex = 0;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in the order name, car model, car type, and the first failure shows a
            // message and stops the save. The enum combo boxes and the free time and max fee boxes
            // are not checked here.
            if (txtRuleName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称");
                return;
            }

            if (cbCarModel.SelectedItem == null)
            {
                MessageHelper.Show("请选择车型");
                return;
            }

            if (cbCarType.SelectedItem == null)
            {
                MessageHelper.Show("请选择车类");
                return;
            }

            //修改
            if (_model!=null)
            {
                // Form values are copied into the edited record before the duplicate check, so the
                // check uses the car model and car type just chosen.
                UpdateModel(_model);
                //判断是否存在【车型编号+车类编号都相同的】收费规则
                var carTypeFeeRuleList= ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByCarModelid(_model.CarModelId);
                if(carTypeFeeRuleList!=null)
                {
                    // Excluding the record's own RecordID lets an edit keep its model and type.
                    // For example, editing record 5 with model 2 and type 3 is blocked only by a
                    // different record that also has model 2 and type 3.
                    var carTypeFeeRule = carTypeFeeRuleList.Find(c => c.CarTypeId == _model.CarTypeId&&c.RecordID!=_model.RecordID);
                    if(carTypeFeeRule!=null)
                    {
                        MessageHelper.Show("已经存在该车型车类的收费规则");
                        return;
                    }
                }
                
                if(!ParkCarTypeFeeRuleEXServices.Update(_model))
                {
                    MessageHelper.Show("修改收费规则失败");
                    return;
                }

                // Setting DialogResult to true closes the dialog and reports success to the code
                // that showed it.
                DialogResult = true;
            }
            else//添加
            {
                ParkCarTypeFeeRuleEX model = new ParkCarTypeFeeRuleEX();
                UpdateModel(model);

                //判断是否存在【车型编号+车类编号都相同的】收费规则
                var carTypeFeeRuleList = ParkCarTypeFeeRuleEXServices.QueryParkCarTypeFeeRuleEXByCarModelid(model.CarModelId);
                if (carTypeFeeRuleList != null)
                {
                    // A new record has no RecordID to exclude, so any existing rule with the same
                    // car model and car type blocks the add.
                    var carTypeFeeRule = carTypeFeeRuleList.Find(c => c.CarTypeId == model.CarTypeId);
                    if (carTypeFeeRule != null)
                    {
                        MessageHelper.Show("已经存在该车型车类的收费规则");
                        return;
                    }
                }

                if (!ParkCarTypeFeeRuleEXServices.Add(model))
                {
                    MessageHelper.Show("添加收费规则失败");
                    return;
                }
                _model = model;
                DialogResult = true;
            }
        }

        private void UpdateModel(ParkCarTypeFeeRuleEX model)
        {
            // The parking id always comes from the shared current-park info, not from the form.
            model.ParkingID = ParkSetting.Common.ShareData.Parkinfo.PKID;
            model.FeeRuleDes = txtRuleName.Text;
            model.FreeTime = txtFreeTime.Text.ToInt();
            model.MaxFee = txtMaxFee.Text.ToDecimal();
            // These casts rely on btnSave_Click having already checked that a car model and a car
            // type are selected.
            model.CarModelId = (cbCarModel.SelectedItem as ParkCarModel).CarModelID;
            model.CarTypeId = (cbCarType.SelectedItem as ParkCarType).CarTypeID;
            model.CrossRegionalRule = (CalculateParkingFeeRule)((EnumContext)cbCrossAreeChType.SelectedItem).EnumValue;
            model.CrossUnitDayRule = (CalculateParkingFeeRule)((EnumContext)cbCrossUtilDayChType.SelectedItem).EnumValue;
            model.CrossUnitDayPattern = (FeeType)((EnumContext)cbCrossDayModel.SelectedItem).EnumValue;
            model.CrossUnitDayFillTime = cbCrossUtilDayBushi.SelectedIndex == 0 ? YesOrNo.No : YesOrNo.Yes;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false closes the dialog without saving.
            DialogResult = false;
        }
    }
}
