/*
 * Lets the user add or edit a parking area and choose its parent area. The constructor first fills
 * the parent combo through LoadData, then either copies an existing area into the form or
 * pre-fills a child of the given parent. On save, UpdateModel writes the form back into a
 * ParkArea, which is passed to ParkAreaServices.Update or Add; the car-bit update then runs for
 * the current parking. After a successful save the caller can read the saved area from the public
 * _model.
 */
using Common.Entities;
using Common.Entities.BaseData;
using Common.Services;
using Framework.Controls;
using Framework.Utils.Helpers;
using ParkSetting.Common;
using System.Collections.ObjectModel;

namespace ParkSettingManage.Controls
{
    /// <summary>
    /// AreaEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class AreaEditWin : BaseWindow
    {
        /// <summary>
        /// The area being edited, or null when adding; after a successful add it holds the newly
        /// created area.
        /// </summary>
        public ParkArea _model = null;
        private ParkArea _Parent = null;
        /// <summary>
        /// Items for the parent-area combo: a "无" entry followed by the current parking's areas.
        /// </summary>
        private ObservableCollection<ParkArea> _ParkAreas = new ObservableCollection<ParkArea>();

        public AreaEditWin(ParkArea parent = null, ParkArea model = null)
        {
            InitializeComponent();
            _model = model;
            _Parent = parent;
            cbArea.ItemsSource = _ParkAreas;

            // LoadData must run after _model is assigned, because it uses _model to leave the
            // edited area out of the parent list.
            LoadData();

            if (_model != null)
            {
                txtRemark.Text = _model.Remark;
                txtAreaName.Text = _model.AreaName;
                txtAreaNo.Text = _model.AreaNo;
                txtCarbitNum.Text = _model.CarbitNum.ToString();
                chkNeedToll.IsChecked = _model.NeedToll == YesOrNo.Y;
                // The edited area was excluded from the list, so its own AreaID is never found
                // here; if no area matches MasterID, the combo stays on "无".
                var master = _ParkAreas.Find(c => c.AreaID == _model.MasterID);
                if (master != null)
                {
                    cbArea.SelectedItem = master;
                }
            }
            else
            {
                if (parent != null)
                {
                    cbArea.SelectedItem = _ParkAreas.Find(c => c.AreaID == parent.AreaID);

                    // Without a parent, the name and number boxes stay blank and the user must
                    // fill them before saving.
                    txtAreaName.Text = parent.AreaName + "的下级区域";
                    var maxid = ParkAreaServices.GetAreaMaxId();
                    // The next number is the largest existing id plus one, zero-padded to four
                    // digits; for example, a maximum of 12 gives "0013".
                    txtAreaNo.Text = (maxid + 1).ToString().PadLeft(4, '0');
                }
            }
        }

        private void LoadData()
        {
            _ParkAreas.Clear();
            // The empty AreaID on this entry is what UpdateModel stores as MasterID when no parent
            // is chosen.
            _ParkAreas.Add(new ParkArea { AreaID = "", AreaName = "无" });
            var list = ParkAreaServices.GetParkAreaByParkingId(ShareData.Parkinfo.PKID);
            foreach (var item in list)
            {
                if (_model != null)
                {
                    if (_model.AreaID == item.AreaID)
                    {
                        continue;
                    }
                }
                _ParkAreas.Add(item);
            }

            // Defaults to "无"; the constructor may then change the selection.
            cbArea.SelectedIndex = 0;
        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (txtAreaName.Text.IsEmpty())
            {
                MessageHelper.Show("请输入名称", Framework.Utils.Enums.MessageType.Error);
                return;
            }
            if (txtAreaNo.Text.IsEmpty())
            {
                MessageHelper.Show("请输入编号", Framework.Utils.Enums.MessageType.Error);
                return;
            }

            if (_model != null)
            {
                //修改

                UpdateModel(_model);

                // This check runs after UpdateModel, so it tests the parent that was just
                // selected.
                if (_model.MasterID == _model.AreaID)
                {
                    MessageHelper.Show("修改区域失败:上级区域不能是自己", Framework.Utils.Enums.MessageType.Error);
                    return;
                }

                if (!ParkAreaServices.Update(_model))
                {
                    MessageHelper.Show("修改区域失败", Framework.Utils.Enums.MessageType.Error);
                    return;
                }

                ParkingServices.UpdateCarBit(ShareData.Parkinfo.PKID);

                this.DialogResult = true;
            }
            else
            {
                //添加
                var temp = new ParkArea();

                UpdateModel(temp);

                if (!ParkAreaServices.Add(temp))
                {
                    MessageHelper.Show("添加区域失败", Framework.Utils.Enums.MessageType.Error);
                    return;
                }

                ParkingServices.UpdateCarBit(ShareData.Parkinfo.PKID);

                // The public field now exposes the added area to the caller.
                _model = temp;

                this.DialogResult = true;

            }
        }

        private void UpdateModel(ParkArea model)
        {
            model.PKID = ShareData.Parkinfo.PKID;
            model.Remark = txtRemark.Text;
            model.AreaName = txtAreaName.Text;
            model.AreaNo = txtAreaNo.Text;
            model.CarbitNum = txtCarbitNum.Text.ToInt();
            model.NeedToll = chkNeedToll.IsChecked.Value?YesOrNo.Y:YesOrNo.N;

            // MasterID is written only when a combo item is selected; otherwise the model keeps
            // its previous value.
            if (cbArea.SelectedItem != null)
            {
                model.MasterID = (cbArea.SelectedItem as ParkArea).AreaID;
            }
           

        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
