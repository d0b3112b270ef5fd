/*
 * A WPF dialog that creates or edits a parking grant for a vehicle. It fills combo boxes and a
 * gate list from queries scoped to the current park. When given an existing grant, it loads that
 * grant's plate and employee records and restores the form's selections. On save it checks the
 * required fields, then UpdateModel copies the form into the grant and into the shared
 * _BaseEmployee and _EmployeePlate fields. CheckPlateIsexits then tests for plate conflicts, and
 * ParkGrantServices.Add stores all three. The car type selection decides which panels show and
 * whether the end date can be edited, and the lot text decides which other grants are listed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Entities;
using Common.Services;
using Framework.Controls;
using Common.Utilities;
using ParkSetting.Common;
using Common.Services.Park;
using System.Collections.ObjectModel;
using Common.Utilities.Helpers;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// 车辆授权编辑窗口
    /// </summary>
    public partial class CarInfoEditWin : BaseWindow
    {
        /// <summary>
        /// These collections are bound as ItemsSource once in the constructor. LoadData clears and
        /// refills them in place, so the bindings stay attached to the same instances.
        /// </summary>
        private ObservableCollection<ParkCarType> _ParkCarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkCarModel> _ParkCarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<EnumContext> _PlateColors = new ObservableCollection<EnumContext>();
        private ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();
        private ObservableCollection<ParkCarBitGroup> _CarBitGroups = new ObservableCollection<ParkCarBitGroup>();
        private ObservableCollection<BaseDept> _BaseDepts = new ObservableCollection<BaseDept>();
        /// <summary>
        /// Holds the grant being edited, or null in add mode. After a successful add it refers to
        /// the newly created grant.
        /// </summary>
        private ParkGrant _model = null;

        //授权窗口
        public CarInfoEditWin(ParkGrant model=null)
        {
            InitializeComponent();

            _model = model;

            // Binding happens before LoadData, so the controls show items as soon as the
            // collections are filled.
            cbCarmodel.ItemsSource = _ParkCarModels;
            cbCarType.ItemsSource = _ParkCarTypes;
            lbGates.ItemsSource = _ParkGates;
            cbPklot.ItemsSource = _CarBitGroups;
            cbPlateColor.ItemsSource = _PlateColors;
            cbdepts.ItemsSource = _BaseDepts;

            LoadData();
            // Selecting the first car type raises CbCarType_SelectionChanged. That handler sets
            // panel visibility and may set the end date to now and lock the picker.
            cbCarmodel.SelectedIndex = 0;
            cbCarType.SelectedIndex = 0;
            cbPlateColor.SelectedIndex = 0;

            // Runs after the car type selection, so the default end date here wins over the
            // handler's value. The default is the last second of today: midnight tonight minus one
            // second, for example 23:59:59.
            dtNewdateEnd.Value =DateTime.Now.Date.AddDays(1).AddSeconds(-1);

            //授权有效期修改的时候才能用
            if (_model != null)
            {
                // Edit mode shows the stored end date and hides the monthly panel.
                dtNewdateEnd.Value = model.EndDate;
                spMonthDate.Visibility = Visibility.Collapsed;
                //车牌信息
                EmployeePlate plate = EmployeePlateServices.Query(_model.PlateID);
                // If the plate record is missing, the rest of the form stays blank and
                // _EmployeePlate stays null. Saving would then build a new plate with a new
                // PlateID.
                if (plate == null)
                    return;
                // Keeping the loaded plate lets UpdateModel change the existing record under its
                // current PlateID instead of creating a new one.
                _EmployeePlate = plate;

                txtPlateNumber.Text = plate.PlateNo;//车牌号码
                txtCarColor.Text = plate.CarColor;//车颜色
                // Picks the plate color entry whose EnumValue matches the stored color.
                cbPlateColor.SelectedItem = _PlateColors.Find(c=>c.EnumValue==(int)plate.Color);

                //用户信息
                BaseEmployee baseemployee = BaseEmployeeServices.QueryByEmployeeId(plate.EmployeeID);
                // The car model, car type, end date and contact fields load only when the employee
                // exists. Otherwise _BaseEmployee stays null, and a save creates a new employee
                // with a new ID.
                if (baseemployee != null)
                {
                    _BaseEmployee = baseemployee;
                    //控制组件选中
                    cbCarmodel.SelectedItem = _ParkCarModels.Find(c=>c.CarModelID==_model.CarModelID);
                    // If this selection changes the type to a fixed type whose ChangeAmount is
                    // false, the SelectionChanged handler replaces the EndDate loaded above with
                    // the current time and disables the picker, so the stored EndDate is put back.
                    cbCarType.SelectedItem = _ParkCarTypes.Find(c=>c.CarTypeID==_model.CarTypeID);
                    dtNewdateEnd.Value = _model.EndDate;
                    txtAddress.Text = baseemployee.FamilyAddr;
                    txtAuthID.Text = baseemployee.CertifNo;
                    txtInOutTooltip.Text = _model.UserDisplay;
                    txtPhone.Text = baseemployee.MobilePhone;
                    txtRemark.Text = baseemployee.Remark;
                    txtUserName.Text = baseemployee.EmployeeName;
                }

                // An empty DeptID leaves the "无" placeholder that LoadData selected.
                if (!_model.DeptID.IsEmpty())
                {
                    var dept = _BaseDepts.Find(c => c.DeptID == _model.DeptID);
                    if (dept != null)
                    {
                        cbdepts.SelectedItem = dept;
                    }                   

                }

                //车位组
                cbPklot.Text = _model.PKLot;
                txtPklotNum.Text = _model.PKLotNum.ToString();

                //授权门禁
                if (!_model.GateID.IsEmpty())
                {                    
                    chkSetGateAuth.IsChecked = true;
                    // GateID is a comma-separated list that UpdateModel writes with a trailing
                    // comma. RemoveEmptyEntries drops the empty last piece, so "g1,g2," becomes
                    // ["g1","g2"].
                    string[] ids = _model.GateID.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var dr in _ParkGates)
                    {
                        if (ids.Contains(dr.GateID))
                        {
                            // Sets the flag on the shared gate item itself. UpdateModel later
                            // reads the same flag to rebuild GateID.
                            dr.IsChecked = true;
                        }
                    }
                }
                // Lists the grants that share the stored lot.
                LoadCarbitLot(_model.PKLot);
            }           
        }

        /// <summary>
        /// 载入车辆组
        /// </summary>
        /// <param name="lot"></param>
        private void LoadCarbitLot(string lot)
        {
            // Cleared first, so an empty lot shows no list and a list from an earlier lot never
            // stays visible.
            lbPlatenumber.ItemsSource = null;
            if (lot.IsEmpty())
            {
                return;
            }

            string err = "";
            // The query is scoped to the current park's PKID and to the given lot text.
            var grants = ParkGrantServices.GetCardgrantsByLot(ShareData.Parkinfo.PKID, lot, out err);
            lbPlatenumber.ItemsSource = grants;
        }

        private void LoadData()
        {
            // Clearing first means a repeated call does not duplicate entries.
            _ParkCarModels.Clear();
            _ParkCarTypes.Clear();
            _PlateColors.Clear();
            _ParkGates.Clear();
            _CarBitGroups.Clear();
            _BaseDepts.Clear();

            //默认无
            _BaseDepts.Add(new BaseDept() { DeptName="无"});

            var carmodels = ParkCarModelServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in carmodels)
            {
                _ParkCarModels.Add(item);
            }
            var cartypes = ParkCarTypeServices.QueryParkCarTypeByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in cartypes)
            {
                _ParkCarTypes.Add(item);
            }

            var plates = EnumHelper.GetEnumContextList(typeof(PlateColor));
            foreach (var item in plates)
            {
                _PlateColors.Add(item);
            }

            var gates = ParkGateServices.QueryByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in gates)
            {
                _ParkGates.Add(item);
            }
            var carbitgroups = ParkGrantServices.QueryCarBitGroupByParkingId(ShareData.Parkinfo.PKID);
            ParkCarBitGroup defaultbitgroup = new ParkCarBitGroup();
            defaultbitgroup.CarBitName = "";
            defaultbitgroup.CarBitNum = 1;
            // The blank default group is inserted at the front of the list.
            carbitgroups.Insert(0,defaultbitgroup);

            // Only groups with a non-empty CarBitName are kept. The inserted blank default group
            // and any unnamed stored groups are therefore not offered.
            foreach (var item in carbitgroups)
            {
                if (!item.CarBitName.IsEmpty())
                {
                    _CarBitGroups.Add(item);
                }
            }

            var depts = BaseDeptServices.QueryDeptAll();
            foreach (var item in depts)
            {
                _BaseDepts.Add(item);
            }

            // Index 0 is the "无" placeholder added before the queried depts.
            cbdepts.SelectedIndex = 0;
        }


        #region 界面事件
        

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in this order. The first one that fails shows a warning and returns
            // without closing the dialog or touching any model.
            if (txtPhone.Text.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请填写电话", Framework.Utils.Enums.MessageType.Warn, 5);
                return;
            }

            if (txtPlateNumber.Text.IsEmpty())
            {
                Framework.Utils.Helpers.MessageHelper.Show("请输入车牌号码", Framework.Utils.Enums.MessageType.Warn, 5);
                return;
            }

            if (cbCarmodel.SelectedItem==null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择车型类型", Framework.Utils.Enums.MessageType.Warn, 5);
                return;
            }

            if (cbCarType.SelectedItem==null)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择车类类型", Framework.Utils.Enums.MessageType.Warn, 5);
                return;
            }            

            if (!dtNewdateEnd.Value.HasValue)
            {
                Framework.Utils.Helpers.MessageHelper.Show("请选择有效期", Framework.Utils.Enums.MessageType.Warn, 5);
                return;
            }

            //修改授权
            if (_model != null)
            {                
                // UpdateModel must run before CheckPlateIsexits, because the check reads
                // _EmployeePlate. UpdateModel creates that plate or fills it with the typed
                // number.
                UpdateModel(_model);
                if(CheckPlateIsexits())
                {
                    return;
                }
                    
                // Edits go through the same Add call, passing the existing grant object.
                if (ParkGrantServices.Add(_BaseEmployee, _EmployeePlate, _model))
                {
                    DialogResult = true;
                }
                else
                {
                    Framework.Utils.Helpers.MessageHelper.Show("修改授权失败", Framework.Utils.Enums.MessageType.Warn, 5);
                }
                
            }
            else
            {
                ParkGrant model = new ParkGrant();
                UpdateModel(model);
                if (CheckPlateIsexits())
                {
                    return;
                }
                // Setting DialogResult to true closes the dialog, and _model then refers to the
                // saved grant.
                if (ParkGrantServices.Add(_BaseEmployee, _EmployeePlate, model))
                {
                    _model = model;
                    DialogResult = true;
                }
                else
                {
                    // Clearing both fields makes the next save attempt build a fresh employee and
                    // plate with new IDs. Objects left over from the failed attempt are not
                    // reused.
                    _BaseEmployee = null;
                    _EmployeePlate = null;
                    Framework.Utils.Helpers.MessageHelper.Show("添加授权失败", Framework.Utils.Enums.MessageType.Warn, 5);

                    return;
                }                
            }
        }
        /// <summary>
        /// 检查车牌是否存在
        /// </summary>
        /// <returns></returns>
        private bool CheckPlateIsexits()
        {
            // Returns true when the save must stop. For example, if the typed number belongs to a
            // plate with another PlateID and that plate still has a grant, it warns and returns
            // true.
            string err = "";
            //判断是否存在
            EmployeePlate plate = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(_EmployeePlate.PlateNo,ref err);
            // A plate record with the same number but another PlateID blocks the save only if it
            // still has grants in any park. Without grants it is deleted, so the plate built in
            // UpdateModel can take the number.
            if(plate!=null && _EmployeePlate.PlateID!=plate.PlateID)
            {
                var grant = ParkGrantServices.GetCardgrant(plate.PlateID, ref err);
                if(grant!=null)
                {
                    Framework.Utils.Helpers.MessageHelper.Show("该车牌已经存在，无法继续添加", Framework.Utils.Enums.MessageType.Warn, 5);
                    return true;
                }
                else
                {
                    EmployeePlateServices.Delete(plate.PlateID);
                }
            }
            return false;
        }

        private BaseEmployee _BaseEmployee = null;
        private EmployeePlate _EmployeePlate = null;

        /// <summary>
        /// 更新模型数据
        /// </summary>
        /// <param name="model"></param>
        private void UpdateModel(ParkGrant model)
        {
            // cbdepts always has a selection after LoadData, which selects the placeholder at
            // index 0.
            var dept = cbdepts.SelectedItem as BaseDept;

            // Requires the picker to hold a value. btnSave_Click checks that it has one.
            model.EndDate = dtNewdateEnd.Value.Value;
            // BeginDate is reset to today on every save, edits included.
            model.BeginDate = DateTime.Now.Date;
            model.PKID = ShareData.Parkinfo.PKID;
            model.DeptID = dept.DeptID;//如果没有部门信息就是选择无以空处理
            var cartype = cbCarType.SelectedItem as ParkCarType;
            model.CarTypeID = cartype.CarTypeID;
            model.CarModelID = (cbCarmodel.SelectedItem as ParkCarModel).CarModelID;
            model.UserDisplay = txtInOutTooltip.Text;
            // Only fixed types keep the lot text and lot count. Every other type gets an empty lot
            // and a count of 1.
            if(cartype.BaseTypeID==BaseCarType.FIX)  //固定车
            {
                model.PKLot = cbPklot.Text;
                model.PKLotNum = txtPklotNum.Text.ToInt();
            }
            else
            {
                model.PKLot = "";
                model.PKLotNum = 1;
            }


            // A new employee gets a generated ID, the current time as its registration time, and
            // the park's VID. An existing employee keeps all three.
            if (_BaseEmployee == null)
            {
                _BaseEmployee = new BaseEmployee();
                _BaseEmployee.EmployeeID = GuidGenerator.GetGuidString();
                _BaseEmployee.RegTime = DateTime.Now;
                _BaseEmployee.VID = ShareData.Parkinfo.VID;
            }
            _BaseEmployee.FamilyAddr = txtAddress.Text;
            _BaseEmployee.CertifNo = txtAuthID.Text;
            _BaseEmployee.MobilePhone = txtPhone.Text;
            _BaseEmployee.Remark = txtRemark.Text;
            _BaseEmployee.EmployeeName = txtUserName.Text;
            _BaseEmployee.DeptID = dept.DeptID;

            if (_EmployeePlate == null)
            {
                _EmployeePlate = new EmployeePlate();
                _EmployeePlate.PlateID = GuidGenerator.GetGuidString();
            }
            // Links the plate to the employee, which is either the loaded one or the one just
            // created.
            _EmployeePlate.EmployeeID = _BaseEmployee.EmployeeID;
            _EmployeePlate.CarColor = txtCarColor.Text;
            _EmployeePlate.PlateNo = txtPlateNumber.Text;
            // Turns the selected EnumContext back into a PlateColor through its EnumValue.
            _EmployeePlate.Color = (PlateColor)((cbPlateColor.SelectedItem as EnumContext).EnumValue);

            
            model.AreaIDS = "";

            //启用门禁
            model.GateID = "";
            // Gate IDs are stored only when the gate box is checked and the type is fixed or
            // temporary. In every other case GateID stays empty.
            if (chkSetGateAuth.IsChecked.Value
                && (cartype.BaseTypeID == BaseCarType.FIX||cartype.BaseTypeID==BaseCarType.TEMP)
                )
            {
                string gateids = "";
                foreach (var d in _ParkGates)
                {
                    if (d.IsChecked)
                    {
                        // Each checked gate adds its ID plus a comma, so checking g1 and g2 gives
                        // "g1,g2,".
                        gateids += d.GateID + ",";
                    }
                }
                // With no gate checked the string is already empty. A lone comma comes only from a
                // single checked gate with an empty GateID, and it is reduced to empty too.
                if (gateids == ",")
                {
                    gateids = string.Empty;
                }

                model.GateID = gateids;
                model.AreaIDS = "";
            }
        }
        
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false closes the dialog without saving anything.
            DialogResult = false;
        }

        /// <summary>
        /// 门禁反控
        /// 当复选框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkSetGateAuth_Checked(object sender, RoutedEventArgs e)
        {
            // The gate list panel is visible only while the box is checked.
            spGatepurview.Visibility = Visibility.Visible;
        }

        private void chkSetGateAuth_Unchecked(object sender, RoutedEventArgs e)
        {
            spGatepurview.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// 车位组修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbPklot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectbitgroup = cbPklot.SelectedItem as ParkCarBitGroup;
            if (selectbitgroup != null)
            {
                // Copies the chosen group's CarBitNum into the count box. UpdateModel stores that
                // value as PKLotNum for fixed types.
                txtPklotNum.Text = selectbitgroup.CarBitNum.ToString();
            }
        }

        private void CbCarType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectcartype = cbCarType.SelectedItem as ParkCarType;
            if (selectcartype == null)
            {
                return;
            }

            // Resetting the tooltip and enabling the picker first means that leaving a locked
            // fixed type unlocks the end date again.
            dtNewdateEnd.ToolTip = "";
            dtNewdateEnd.IsEnabled = true;

            //固定车
            if (selectcartype.BaseTypeID == BaseCarType.FIX)
            {
                if (!selectcartype.ChangeAmount)
                {
                    // A fixed type that does not allow changes pins the end date to now and locks
                    // the picker.
                    dtNewdateEnd.Value = DateTime.Now;

                    dtNewdateEnd.ToolTip = "禁止修改有效期";
                    dtNewdateEnd.IsEnabled = false;
                }
                
                spPklot.Visibility = Visibility.Visible;
                spSetGatepruview.Visibility = Visibility.Visible;
            }
            else if(selectcartype.BaseTypeID==BaseCarType.TEMP)//临时车
            {
                // Temporary cars get gate access but no lot panel.
                spPklot.Visibility = Visibility.Collapsed;
                spSetGatepruview.Visibility = Visibility.Visible;
            }
            else
            {
                // Other types hide both panels. UpdateModel also saves no gates and no lot for
                // them.
                spPklot.Visibility = Visibility.Collapsed;
                spSetGatepruview.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 车位组编号框内容修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbPklot_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every edit of the lot text runs the lot query again.
            LoadCarbitLot(cbPklot.Text);
        }

        #endregion
    }
}
