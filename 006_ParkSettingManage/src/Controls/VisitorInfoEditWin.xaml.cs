/*
 * Dialog window that either creates a new visitor record or edits an existing one. It fills a
 * car-model combo from ShareData.CarModels and copies the form fields into a VisitorInfo. When the
 * constructor gets a model, the fields are loaded from it and Save passes that same object to
 * ParkVisitorServices.Edit. Without a model, Save builds a new VisitorInfo with a single
 * ParkVisitor link for the current park and calls ParkVisitorServices.Add. Update is the field
 * copier shared by both paths. Setting DialogResult to true tells the caller that a save happened.
 */
using Common.Entities;
using Common.Entities.Parking;
using Common.Entities.WX;
using Common.Services.Park;
using Common.Utilities;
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
    /// VisitorInfoEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class VisitorInfoEditWin : Framework.Controls.BaseWindow
    {
        /// <summary>
        /// Object being edited, or null in add mode; Save changes this instance in place, so a
        /// caller that passed its grid's selected item sees the new values on that same object.
        /// </summary>
        public VisitorInfo _model = null;
        private ObservableCollection<ParkCarModel> _ParkCarModels = new ObservableCollection<ParkCarModel>();

        public VisitorInfoEditWin(VisitorInfo model = null)
        {
            InitializeComponent();
            _model = model;

            // The end date defaults to four hours from now, but datestart gets no default here, so
            // in add mode the user must pick a start date before Save passes the date check.
            dateend.Value = DateTime.Now.AddHours(4);

            cbCarModel.ItemsSource = _ParkCarModels;

            foreach (var c in ShareData.CarModels.Values)
            {
                _ParkCarModels.Add(c);
            }

            if (_ParkCarModels.Count > 0)
            {
                // Preselecting the first model means Update stores a CarModelID even if the user
                // never opens the combo.
                cbCarModel.SelectedIndex = 0;
            }

            //编辑
            if (_model != null)
            {
                txtVisitorNo.Text = _model.VisitorNo;
                txtVisitorName.Text = _model.VisitorName;
                txtPlateNo.Text = _model.PlateNumber;
                // If no model has a matching CarModelID, Find returns null, the selection is
                // cleared, and a later Update stores an empty CarModelID.
                cbCarModel.SelectedItem = ShareData.CarModels.Values.ToList().Find(c => c.CarModelID == _model.CarModelID);
                txtInoutTime.Text = _model.VisitorCount.ToString();
                txtCreitNo.Text = _model.CertifNo;
                txtTelPhone.Text = _model.VisitorMobilePhone;
                txtRemark.Text = _model.Remark;
                datestart.Value = _model.BeginDate;
                dateend.Value = _model.EndDate;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order plate, visitor number, name, dates, and stop at the first empty
            // one, so only one message shows.
            if (txtPlateNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入车牌号码");
                return;
            }
            if (txtVisitorNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入访客编号");
                return;
            }
            if (txtVisitorName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入访客姓名");
                return;
            }
            if (!datestart.Value.HasValue || !dateend.Value.HasValue)
            {
                MessageHelper.Show("请选择开始时间和结束时间");
                return;
            }

            // Edit mode writes through the existing object; add mode builds a fresh record below.
            if (_model != null)
            {
                Update(_model);
                ParkVisitorServices.Edit(_model);
            }
            else
            {
                var model = new VisitorInfo();
                model.RecordID = GuidGenerator.GetGuidString();
                // New records start in the Signed state, which VisitorManageControl shows in white
                // rather than orange-red.
                model.VisitorState = (int)VisitorStateEnum.Signed;

                var parkVisitor = new ParkVisitor();
                parkVisitor.AlreadyVisitorCount = 0;
                // The new record's ID is copied into the link's VisitorID, tying the single
                // ParkVisitor to this VisitorInfo before Add stores both.
                parkVisitor.VisitorID = model.RecordID;
                parkVisitor.PKID = ShareData.Parkinfo.PKID;
                parkVisitor.VID = ShareData.Parkinfo.VID;
                parkVisitor.RecordID = GuidGenerator.GetGuidString();

                // Only one park link is created, for the current PKID and VID, with zero visits
                // used so far.
                List<ParkVisitor> lstParkVisitor = new List<ParkVisitor>();
                lstParkVisitor.Add(parkVisitor);
                model.ParkVisitors = lstParkVisitor;

                // Update runs after the IDs and state are set and fills in all the user-entered
                // fields.
                Update(model);
                ParkVisitorServices.Add(model);
            }


            // Setting DialogResult closes the modal window and makes ShowDialog return true;
            // VisitorManageControl reloads its grid on that result.
            DialogResult = true;
        }

        /// <summary>
        /// Copies every form field into the model and overwrites VID with the current park's. The
        /// date reads use .Value.Value, which relies on btnSave_Click having checked HasValue
        /// first; without that check they would throw InvalidOperationException.
        /// </summary>
        private void Update(VisitorInfo model)
        {
            model.VID = ShareData.Parkinfo.VID;
            model.VisitorNo = txtVisitorNo.Text;
            model.VisitorName = txtVisitorName.Text;
            model.PlateNumber = txtPlateNo.Text;

            if (cbCarModel.SelectedItem != null)
            {
                model.CarModelID = (cbCarModel.SelectedItem as ParkCarModel).CarModelID;
            }
            else
            {
                model.CarModelID = "";
            }

            model.VisitorCount = txtInoutTime.Text.ToInt();
            model.CertifNo = txtCreitNo.Text;
            model.VisitorMobilePhone = txtTelPhone.Text;
            model.Remark = txtRemark.Text;
            model.BeginDate = datestart.Value.Value;
            model.EndDate = dateend.Value.Value;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing with false makes the caller skip its reload, and no field has been copied
            // into the model.
            DialogResult = false;
        }
    }
}
