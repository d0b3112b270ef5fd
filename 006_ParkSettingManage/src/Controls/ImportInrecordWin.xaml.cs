/*
 * This WPF dialog bulk-imports vehicle entry records from an Excel sheet. The constructor fills
 * the car-model list with every shared car model and the gate list with entrance gates only. The
 * save handler validates the chosen model, gate and file, copies them into instance fields and
 * starts a background thread. DoTask reads those fields, builds one entry record per sheet row,
 * saves it through the record service and sends progress and per-row messages back to the UI
 * through the Dispatcher. The window stays disabled from a valid save until the worker finishes.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Services;
using Common.Utilities;
using Framework.Controls;
using Microsoft.Win32;
using ParkSetting.Common;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// ImportInrecordWin.xaml 的交互逻辑
    /// </summary>
    public partial class ImportInrecordWin : BaseWindow
    {
        /// <summary>
        /// Bound as ItemsSource in the constructor, so items added there appear in the combo boxes.
        /// </summary>
        private ObservableCollection<ParkCarModel> _CarModels = new ObservableCollection<ParkCarModel>();
        private ObservableCollection<ParkGate> _ParkGates = new ObservableCollection<ParkGate>();

        /// <summary>
        /// Set on the UI thread in btnSave_Click before the worker starts, then only read by
        /// DoTask, so the worker does not touch the combo boxes.
        /// </summary>
        private string FilePath = "", CarModelID = "";
        /// <summary>
        /// Keeps its earlier value, or stays empty, when no car type has the Temp base type.
        /// </summary>
        private string CaTypeID = "";
        private string Gateid ="";


        public ImportInrecordWin()
        {
            InitializeComponent();
            cbCarModel.ItemsSource = _CarModels;
            cbGates.ItemsSource = _ParkGates;

            foreach (var item in ShareData.CarModels.Values)
            {
                _CarModels.Add(item);
            }
            foreach (var item in ShareData.Gates.Values)
            {
                // Only entrance gates are offered, because every imported record is an entry.
                if (item.IoState != IoState.Enter) { continue; }
                _ParkGates.Add(item);
            }
            // With an empty collection nothing gets selected, SelectedItem stays null and save
            // rejects it.
            cbCarModel.SelectedIndex = 0;
            cbGates.SelectedIndex = 0;
        }
        #region 按钮事件

        //保存
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the window blocks a second import while one runs; every early return below
            // enables it again.
            base.IsEnabled = false;
            txtProgress.Text = "";
            var carModel = cbCarModel.SelectedItem as ParkCarModel;
            if (carModel == null)
            {
                IsEnabled = true;
                Framework.Utils.Helpers.MessageHelper.Show("请选择车型.", Framework.Utils.Enums.MessageType.Error);
                return;
            }
            var gate = cbGates.SelectedItem as ParkGate;
            if (gate == null)
            {
                IsEnabled = true;
                Framework.Utils.Helpers.MessageHelper.Show("请选择通道.", Framework.Utils.Enums.MessageType.Error);
                return;
            }
            if (txtPath.Text.IsEmpty())
            {
                IsEnabled = true;
                Framework.Utils.Helpers.MessageHelper.Show("请选择导入文件.", Framework.Utils.Enums.MessageType.Error);
                return;
            }
            if (!File.Exists(txtPath.Text))
            {
                IsEnabled = true;
                Framework.Utils.Helpers.MessageHelper.Show("上传文件不存在.", Framework.Utils.Enums.MessageType.Error);
                return;
            }
            FilePath = txtPath.Text;
            CarModelID = carModel.CarModelID;
            // Every imported record gets the first car type whose base type is Temp, whatever the
            // sheet contains.
            var carType = ShareData.CarTypes.Values.ToList().Find(c => c.BaseTypeID == BaseCarType.Temp);
            if (carType != null)
            {
                CaTypeID = carType.CarTypeID;
            }
            Gateid = gate.GateID;

            // A background thread keeps the dialog responsive during the import and does not keep
            // the process alive on exit.
            Thread thread = new Thread(DoTask);
            thread.IsBackground = true;
            thread.Start();
        }

        private void DoTask()
        {
            try
            {
                // The area is looked up once from the chosen gate and shared by all rows.
                var parkArea = ParkAreaServices.GetParkAreaByParkGateRecordId(Gateid);

                var dtCarData = ExcelHelperEx.ImportFromExcelFirst(FilePath);
                // Incremented before use, so the first data row is reported as row 2. Progress is
                // rowIndex / totalrow × 100; for example, rowIndex 2 of 10 rows gives 20.
                int rowIndex = 1;
                int totalrow = dtCarData.Rows.Count;
                foreach (DataRow dr in dtCarData.Rows)
                {
                    rowIndex++;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        progressBar.Value = rowIndex / (totalrow * 1.0) * 100.0;
                    }));
                    try
                    {

                        // Each message lambda captures this copy, so it reports the row being
                        // processed even if the shared rowIndex has moved on before the lambda
                        // runs.
                        int proindex = rowIndex;
                        string errorMsg = "";

                        var inInfo = new ParkIORecord();
                        var platenumber = GetRowData(dr, "车牌号码");
                        // A row without a plate is reported and skipped; nothing is saved for it.
                        if (platenumber.IsEmpty())
                        {
                            this.Dispatcher.BeginInvoke(new Action(() => { txtProgress.AppendText("第" + proindex + "行,车牌号码不存在,请检查数据." + "\r\n"); }));
                            continue;
                        }
                        var intime = GetRowData(dr, "入场时间");
                        // GetRowData gives date cells as a formatted string, which is turned back
                        // into a DateTime here.
                        inInfo.EntranceTime = intime.ToDateTime();

                        inInfo.PlateNumber = platenumber;
                        if (parkArea != null)
                        {
                            inInfo.AreaID = parkArea.AreaID;
                        }

                        inInfo.CarTypeID = CaTypeID;
                        inInfo.CarModelID = CarModelID;
                        inInfo.EntranceGateID = Gateid;
                        inInfo.ParkingID = ShareData.Parkinfo.PKID;
                        inInfo.Remark =  "批量导入入场记录";

                        
                        // A null result means the add failed, and errorMsg holds the reason filled
                        // in through the ref parameter.
                        inInfo = Common.Services.Park.ParkIORecordServices.AddIORecord(inInfo, ref errorMsg);
                        if (inInfo == null)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() => { txtProgress.AppendText("第" + proindex + "行,增加入场信息失败:[" + errorMsg + "],请检查数据." + "\r\n"); }));
                            continue;
                        }
                        this.Dispatcher.BeginInvoke(new Action(() => { txtProgress.AppendText("第" + proindex + "行,[" + platenumber + "]导入完成." + "\r\n"); }));
                    }
                    catch (Exception ex)
                    {
                        // An exception in one row is reported, and the loop goes on to the next
                        // row.
                        this.Dispatcher.BeginInvoke(new Action(() => { txtProgress.AppendText("添加数据异常" + ex.Message + ".\r\n"); }));
                    }
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    progressBar.Value = 100;
                }));
            }
            catch (Exception ex)
            {
                // Failures in the area lookup or the Excel read end the whole import and are also
                // logged.
                this.Dispatcher.BeginInvoke(new Action(() => { txtProgress.AppendText("导入车辆信息失败:" + ex.Message + ".\r\n"); }));
                ExceptionsServices.AddExceptions(ex, "导入车辆信息失败");
            }
            // Runs after success and after failure, so the window is always enabled again.
            this.Dispatcher.BeginInvoke(new Action(() => { base.IsEnabled = true; }));
        }

        /// <summary>
        /// Returns the cell as "yyyy-MM-dd HH:mm:ss" when it reads as a date, otherwise its
        /// ToString text. Any exception, such as a missing column, gives an empty string, so a
        /// missing plate column reports every row as having no plate.
        /// </summary>
        private string GetRowData(DataRow dr, string name)
        {
            try
            {
                var dtr = dr[name].GetDateTimeDefaultNull();
                if (dtr != null)
                {
                    return dtr.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                return dr[name].ToString();

            }
            catch
            {
            }
            return "";
        }


        //关闭
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window when it is shown modally.
            this.DialogResult = false;
        }

        private void BtnChoosePath_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Excel文件(*.xls,*.xlsx)|*.xls;*.xlsx;";
            dialog.RestoreDirectory = true;
            dialog.FilterIndex = 1;
            // ShowDialog returns bool?, and cancelling gives false, which leaves the current path
            // unchanged.
            if (!(bool)dialog.ShowDialog())
            {
                return;
            }
            txtPath.Text = dialog.FileName;
        }
        #endregion
    }
}
