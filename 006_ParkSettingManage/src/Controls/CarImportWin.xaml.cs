/*
 * Imports car owners, plates and park grants in bulk from the first sheet of an Excel file. The
 * constructor loads departments and the shared car models, car types and gates into the pickers.
 * btnSave_Click validates the choices, copies the file path and selected IDs into fields, and
 * starts a background thread running DoTask. For each row, DoTask builds an employee, then a
 * plate, then a grant from the row's named columns, and saves them together through
 * ParkGrantServices.Add. It posts progress and per-row messages back to the UI thread through the
 * Dispatcher. The window stays disabled from the start of a save until validation fails or DoTask
 * finishes.
 */
using Common.Entities;
using Common.Services;
using Common.Services.Park;
using Common.Utilities;
using Common.Utilities.Helpers;
using Framework.Common;
using Framework.Controls;
using Framework.Utils.Enums;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    public partial class CarImportWin : BaseWindow
    {
        /// <summary>
        /// Observable collections bound as ItemsSource in the constructor; _ParkGates items also
        /// carry the IsChecked flag that is read when grants are built.
        /// </summary>
        private ObservableCollection<ParkCarType> _CarTypes = new ObservableCollection<ParkCarType>();
        private ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();
        /// <summary>
        /// Department list loaded once and searched by exact name for each imported row.
        /// </summary>
        private List<BaseDept> _BaseDepts = new List<BaseDept>();

        /// <summary>
        /// Copies of the chosen file and IDs, written on the UI thread before the worker starts, so
        /// DoTask never has to read controls for them.
        /// </summary>
        private string FilePath = "";
        private string CarModelID = "";
        private string CarTypeID = "";
        public CarImportWin()
        {
            InitializeComponent();
            cbCarModel.ItemsSource = _CarModels;
            cbCarType.ItemsSource = _CarTypes;
            lbGates.ItemsSource = _ParkGates;

            _BaseDepts = BaseDeptServices.QueryDeptAll();

            foreach (var item in ShareData.CarModels.Values)
            {
                _CarModels.Add(item);
            }
            foreach (var item in ShareData.CarTypes.Values)
            {
                _CarTypes.Add(item);
            }
            foreach (var item in ShareData.Gates.Values)
            {
                _ParkGates.Add(item);
            }

            // Preselect the first entries so that a selection exists whenever the lists are not
            // empty.
            cbCarModel.SelectedIndex = 0;
            cbCarType.SelectedIndex = 0;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Disable the whole window while importing; each early return below re-enables it, and
            // DoTask re-enables it when the worker ends.
            this.IsEnabled = false;
            txtProgress.Text = "";
            ParkCarModel carmodel = cbCarModel.SelectedItem as ParkCarModel;
            if (carmodel == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择车型.");
                return;
            }

            ParkCarType cartype = cbCarType.SelectedItem as ParkCarType;
            if (cartype == null)
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择车类.");
                return;
            }

            if (txtPath.Text.IsEmpty())
            {
                this.IsEnabled = true;
                MessageHelper.Show("请选择导入文件.");
                return;
            }
            if(!File.Exists(txtPath.Text))
            {
                this.IsEnabled = true;
                MessageHelper.Show("上传文件不存在.");
                return;
            }
            FilePath = txtPath.Text;
            CarModelID = carmodel.CarModelID;
            CarTypeID = cartype.CarTypeID;

            // A background thread keeps the UI responsive during the import and does not keep the
            // process alive if the application exits.
            Thread th = new Thread(DoTask);
            th.IsBackground = true;
            th.Start();
        }

        private void DoTask()
        {
            try
            {
                // Any failure reading the file lands in the outer catch, where it is shown and
                // logged, and no rows are imported.
                DataTable dt = ExcelHelperEx.ImportFromExcelFirst(FilePath);
                // rowIndex starts at 1 and is incremented before use, so the first data row is
                // reported as row 2 and the last as totalrow plus 1.
                int rowIndex = 1;
                int totalrow = dt.Rows.Count;
                foreach (DataRow dr in dt.Rows)
                {
                    rowIndex++;
                    // Progress is posted asynchronously, and the bar is set to 100 once the loop
                    // ends.
                    this.Dispatcher.BeginInvoke(new Action(delegate ()
                    {
                        progressBar.Value = (rowIndex / (totalrow * 1.0)) * 100;
                    }));

                    try
                    {
                        // Copy of the current row number, used by the queued messages for this
                        // row.
                        int proindex = rowIndex;
                        string errorMsg = "";
                        // Rows are independent. A null from any builder or a failed save writes a
                        // message for that row and moves on. Exceptions are caught per row, so one
                        // bad row, such as one missing a required column, does not stop the rest.
                        BaseEmployee employee = GetBatchImportBaseEmployeeModel(dr, ShareData.Parkinfo.VID, out errorMsg);
                        if (employee == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(delegate ()
                            {
                                txtProgress.AppendText("第" + proindex + "行,增加车主信息失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                            continue;//跳过
                        }
                        EmployeePlate plate = GetBatchImportEmployeePlateModel(employee, dr, out errorMsg);
                        if (plate == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(delegate ()
                            {
                                txtProgress.AppendText("第" + proindex + "行,增加车牌信息失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                            continue;//跳过
                        }
                        ParkGrant grantmodel = GetBatchImportParkGrantModel(ShareData.Parkinfo, plate, dr, out errorMsg);
                        if (grantmodel == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(delegate ()
                            {
                                txtProgress.AppendText("第" + proindex + "行,增加授权车辆失败:[" + errorMsg + "],请检查数据.\r\n");
                            }));
                            continue;//跳过
                        }
                        // Employee, plate and grant are saved together by one call.
                        bool isSave = ParkGrantServices.Add(employee, plate, grantmodel);
                        if (isSave == false)
                        {
                            this.Dispatcher.BeginInvoke(new Action(delegate ()
                            {
                                txtProgress.AppendText("第" + proindex + "行,保存授权车辆失败,请检查数据.\r\n");
                            }));
                            continue;//跳过
                        }

                        this.Dispatcher.BeginInvoke(new Action(delegate ()
                        {
                            txtProgress.AppendText("第" + proindex + "行,[" + plate.PlateNo + "]导入完成.\r\n");
                        }));
                    }
                    catch (Exception ex)
                    {
                        this.Dispatcher.BeginInvoke(new Action(delegate ()
                        {
                            txtProgress.AppendText("添加数据异常" + ex.Message + ".\r\n");
                        }));
                    }
                }

                this.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    progressBar.Value = 100;
                }));
            }
            catch (Exception ex)
            {
                this.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    txtProgress.AppendText("导入车辆信息失败:" + ex.Message + ".\r\n");
                }));
                ExceptionsServices.AddExceptions(ex, "导入车辆信息失败");
            }

            this.Dispatcher.BeginInvoke(new Action(delegate ()
            {
                this.IsEnabled = true;
            }));
        }

        /// <summary>
        /// Builds the grant for one row from the current park, the plate, the chosen car type and
        /// model, and the optional sheet columns for parking lot group, lot count, department and
        /// validity dates. A non-numeric lot count makes int.Parse throw, which fails the row in
        /// DoTask. A department name that matches no department leaves DeptID empty.
        /// </summary>
        private ParkGrant GetBatchImportParkGrantModel(BaseParkinfo parking, EmployeePlate plate, DataRow dr
            , out string errorMsg)
        {
            errorMsg = "";
            ParkGrant model = new ParkGrant();
            model.PKID = parking.PKID;
            model.PlateID = plate.PlateID;
            model.PlateNo = plate.PlateNo;
            if (!GetRowData(dr, "车位组").IsEmpty())
            {
                model.PKLot = GetRowData(dr, "车位组").Trim();
            }
            if (!GetRowData(dr, "车位数量").IsEmpty())
            {
                model.PKLotNum = int.Parse(GetRowData(dr, "车位数量").Trim());
            }
            string deptname = string.Empty;
            if (!GetRowData(dr, "部门").IsEmpty())
                deptname = GetRowData(dr, "部门").ToString();
            string deptid = "";
            if (!string.IsNullOrEmpty(deptname))
            {
                try
                {
                    var dept = this._BaseDepts.Find(b => b.DeptName == deptname);
                    if (dept != null)
                    {
                        deptid = dept.DeptID;
                    }
                }
                catch { }
            }

            model.CarTypeID = this.CarTypeID;
            model.DeptID = deptid;
            model.CarModelID = CarModelID;
            model.AreaIDS = string.Empty;
            string gateids = "";
            // The worker thread reads the gate panel's visibility through Dispatcher.Invoke. Gates
            // are stored only while the panel is visible, as the checked gates' IDs joined with
            // commas; otherwise GateID stays empty.
            if (this.Dispatcher.Invoke(() => this.spGate.Visibility == Visibility.Visible))
            {
                gateids = this._ParkGates.FindCollection(g => g.IsChecked).Join(",", g => g.GateID);
            }

            model.GateID = gateids;

            if (!GetRowData(dr, "有效开始日期").IsEmpty())
            {
                model.BeginDate = GetRowData(dr, "有效开始日期").ToString().ToDateTime();
            }
            if (!GetRowData(dr, "有效结束日期").IsEmpty())
            {
                model.EndDate = GetRowData(dr, "有效结束日期").ToString().ToDateTime();
            }
            return model;
        }

        /// <summary>
        /// Normalises the plate with ToPlateNo and looks it up. An empty plate column or a lookup
        /// error fails the row. When the plate already exists, that record is reassigned to the new
        /// employee and returned, and the sheet's balance and colour are not applied. Otherwise a
        /// new plate gets a new PlateID plus the sheet's balance and colour.
        /// </summary>
        private EmployeePlate GetBatchImportEmployeePlateModel(BaseEmployee employee, DataRow dr, out string outerrorMsg)
        {
            outerrorMsg = "";
            if ((GetRowData(dr, "车牌号")).IsEmpty())
            {
                outerrorMsg = "获取车牌号失败";
                return null;
            }

            EmployeePlate model = new EmployeePlate();
            model.PlateNo = GetRowData(dr, "车牌号").ToPlateNo();
            string errorMsg = string.Empty;
            var plateModel = EmployeePlateServices.GetEmployeePlateNumberByPlateNumber(model.PlateNo, ref errorMsg);
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                outerrorMsg = "获取车牌号失败";
                return null;
            }
            if (plateModel != null)
            {
                plateModel.EmployeeID = employee.EmployeeID;
                return plateModel;
            }
            if (!(GetRowData(dr, "余额")).IsEmpty())
            {
                model.Balance = GetRowData(dr, "余额").ToDecimal();
            }
            if (!(GetRowData(dr, "车牌颜色")).IsEmpty())
            {
                model.Color = GetImportEmployeePlateColor(GetRowData(dr, "车牌颜色"));
            }
            model.PlateID = ApplicationServices.GetApplicationId();
            model.EmployeeID = employee.EmployeeID;
            return model;
        }

        /// <summary>
        /// Matches the trimmed text against each PlateColor description; text that matches none
        /// gives PlateColor.None.
        /// </summary>
        private PlateColor GetImportEmployeePlateColor(string color)
        {
            var enums = EnumHelper.GetEnumContextList(typeof(PlateColor));
            foreach (var item in enums)
            {
                if (item.Description == color.Trim())
                {
                    return (PlateColor)item.EnumValue;
                }
            }
            return PlateColor.None;
        }

        /// <summary>
        /// Reads a cell as text. A value that ObjectExtension.GetDateTimeDefaultNull turns into a
        /// date is formatted as yyyy-MM-dd HH:mm:ss, so dates reach ToDateTime in one form. Any
        /// exception, including the one DataRow throws for a column the sheet lacks, returns an
        /// empty string, so optional columns may be absent.
        /// </summary>
        private string GetRowData(DataRow dr, string name)
        {
            try
            {
                DateTime? dt = ObjectExtension.GetDateTimeDefaultNull(dr[name]);
                if (dt != null)
                    return ((DateTime)dt).ToString("yyyy-MM-dd HH:mm:ss");
                else
                    return dr[name].ToString();
            }
            catch
            {

            }
            return "";
        }

        /// <summary>
        /// Name and phone are required and are read straight from the row, so a missing column
        /// throws and is caught per row in DoTask. Each call creates a new employee with a fresh
        /// GUID, even when the same person appears on several rows.
        /// </summary>
        private BaseEmployee GetBatchImportBaseEmployeeModel(DataRow dr, string villageId, out string error)
        {
            error = "";
            if (dr["车主姓名"].ToString().IsEmpty())
            {
                error = "车主姓名格式不正确";
                return null;
            }
            if (dr["车主电话"].ToString().IsEmpty())
            {
                error = "车主电话格式不正确";
                return null;
            }
            string tel = dr["车主电话"].ToString().Trim();
            string name = dr["车主姓名"].ToString().Trim();
            string addr = string.Empty;
            if (!GetRowData(dr, "家庭地址").IsEmpty())
            {
                addr = GetRowData(dr, "家庭地址");
            }
            string Remark = string.Empty;
            if (!GetRowData(dr, "备注").IsEmpty())
            {
                Remark = GetRowData(dr, "备注");
            }
            string certifNo = string.Empty;
            if (!GetRowData(dr, "身份证号").IsEmpty())
            {
                certifNo = GetRowData(dr, "身份证号");
            }
            string deptName = string.Empty;
            if (!GetRowData(dr, "部门").IsEmpty())
            {
                deptName = GetRowData(dr, "部门");
            }

            string dept = "";

            BaseEmployee model = new BaseEmployee();
            model.EmployeeName = name;//员工姓名
            model.RegTime = DateTime.Now;
            model.MobilePhone = tel;//手机号
            model.VID = villageId;
            model.EmployeeType = EmployeeType.ParkCar;

            model.EmployeeID = GuidGenerator.GetGuidString();

            model.FamilyAddr = addr;//家庭地址
            model.CertifNo = certifNo;//证件号

            model.Remark = Remark;//备注
            model.DeptID = dept;
            return model;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            // Lets the user pick an .xls or .xlsx file; the path only goes into txtPath, and its
            // existence is checked when saving.
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Excel文件(*.xls,*.xlsx)|*.xls;*.xlsx;";
            dlg.RestoreDirectory = true;
            dlg.FilterIndex = 1;
            if ((bool)dlg.ShowDialog())
                this.txtPath.Text = dlg.FileName;
        }

        /// <summary>
        /// The gate list is shown only for car types whose base type is Venue, and that visibility
        /// also decides whether GetBatchImportParkGrantModel stores gates.
        /// </summary>
        private void CbCarType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cartype = this.cbCarType.SelectedItem as ParkCarType;
            if (cartype.BaseTypeID == BaseCarType.Venue)
            {
                spGate.Visibility = Visibility.Visible;
            }
            else
            {
                spGate.Visibility = Visibility.Collapsed;
            }
        }
    }
}
