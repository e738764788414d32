/*
 * A dialog where the user moves extension numbers from an available list into a chosen list, picks
 * a limit level in a combo box, and sends that level for the chosen extensions through
 * WrapBridgeService.BsSetExtLimit in comma-joined batches of up to 60. _mSetExtenList holds the
 * pending extensions and is kept in step with _mSelectedExtens, the collection bound to the chosen
 * list view. The enabled state of BtnApply marks whether there is something to send: adding
 * extensions or changing the level turns it on, and a successful apply or emptying the list turns
 * it off. The constructor fills the available list from MgrHelp and reports the window as shown to
 * SubWinController. WindowClosing reverses that report however the window is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.BusinessManage
{
    /// <summary>
    /// 分机闭合设置界面业务逻辑类
    /// </summary>
    public partial class PhoneExtManageDlg
    {

        #region 内部属性
        /// <summary>
        /// 可选分机
        /// </summary>
        private readonly StringCollections _mWaitExtens;

        /// <summary>
        /// 已选分机
        /// </summary>
        private readonly StringCollections _mSelectedExtens;

        /// <summary>
        /// 设置分机集合
        /// </summary>
        private readonly List<string> _mSetExtenList = new List<string>();

        /// <summary>
        /// The hover and normal close icons are built once in InitBitmapImages, then swapped into
        /// image_close by the mouse enter and leave handlers.
        /// </summary>
        private BitmapImage _biCloseHover;
        private BitmapImage _biCloseNormal;
        #endregion

        #region  构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PhoneExtManageDlg()
        {
            // This runs before the try block so the named controls exist before anything below
            // touches them.
            InitializeComponent();
            try
            {
                InitBitmapImages();
                _mWaitExtens = new StringCollections();
                _mSelectedExtens = new StringCollections();
                LViewWaitExt.ItemsSource = _mWaitExtens;
                LViewSelectedExt.ItemsSource = _mSelectedExtens;
                // If GetAllExts or any later step throws, the catch only logs it. The dialog still
                // opens with whatever was added so far, and the combo box and Apply button may be
                // left as the XAML set them.
                List<string> extensList = MgrHelp.GetInstance().GetAllExts();
                foreach (string exten in extensList)
                {
                    _mWaitExtens.Add(exten);
                }
                // Setting the index raises SelectionChanged, which reads _mSetExtenList. Apply is
                // then disabled explicitly because nothing has been chosen yet.
                CmbSetRights.SelectedIndex = 0;
                BtnApply.IsEnabled = false;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
            // This sits outside the try block, so the window is reported as shown even when
            // loading failed. WindowClosing clears the same flag.
            SubWinController.GetInstance().SetExtenRightsWinShow(true);
        }
        #endregion

        #region 其他函数
        /// <summary>
        /// 初始化关闭图标代码
        /// </summary>
        private void InitBitmapImages()
        {
            _biCloseHover = new BitmapImage(new Uri(@"..\..\Resource\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri(@"..\..\Resource\close_normal.png", UriKind.Relative));
        }
        #endregion

        #region 内部事件响应函数
        /// <summary>
        /// 取消命令事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancelClcik(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 鼠标按下标题栏拖动界面事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove is only called while the left button is held, because it throws
            // InvalidOperationException otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// 图片关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconClick(object sender, MouseEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        /// <summary>
        /// 处理Esc时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            // Closing by Esc still raises WindowClosing, so the shown flag is cleared here as
            // well.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// 保存命令事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSaveClick(object sender, RoutedEventArgs e)
        {
            // Save sends the limit only when there is a pending change and at least one chosen
            // extension; otherwise it just closes. If SetExtLimit returns false, the window stays
            // open so the user can try again.
            if (BtnApply.IsEnabled && _mSetExtenList.Count > 0)
            {
                if (SetExtLimit())
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }


        /// <summary>
        /// 应用命令事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnApplyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                    // Apply disables itself only after a successful send; a failure leaves it
                    // enabled for a retry.
                    if (SetExtLimit())
                    {
                        BtnApply.IsEnabled = false;
                    }

            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private bool SetExtLimit()
        {
            try
            {
                // The combo index picks the limit level, and the enum's integer value is the code
                // sent to the bridge service.
                CsExtLimit limit = _GetLimit(CmbSetRights.SelectedIndex);
                int limitCode = (int)limit;
                // The counter starts at 1 so every 60th extension flushes a batch. For example,
                // with 130 extensions, calls are made after the 60th and 120th with 60 numbers
                // each, and the remaining 10 are sent after the loop.
                int setExtenCount = 1;
                string tempAddItem = string.Empty;
                foreach (string extNum in _mSetExtenList)
                {
                    tempAddItem = tempAddItem + extNum + ",";
                    if (setExtenCount % 60 == 0)
                    {
                        // The trailing comma is trimmed so each batch reads like "a,b,c".
                        tempAddItem = tempAddItem.TrimEnd(new[] { ',' });
                        WrapBridgeService.BsSetExtLimit(tempAddItem, limitCode);
                        tempAddItem = string.Empty;
                    }
                    setExtenCount++;
                }
                // This sends the last partial batch. When the count is an exact multiple of 60,
                // the string is empty here and no extra call is made.
                tempAddItem = tempAddItem.TrimEnd(new[] { ',' });
                if (tempAddItem.Length != 0)
                {
                    WrapBridgeService.BsSetExtLimit(tempAddItem, limitCode);
                }
                // True means no call threw. If an exception hits part-way, earlier batches have
                // already been sent, yet the method still returns false.
                return true;
            }
            catch (Exception exception)
            {

                Logger.Error(exception);
            }
            return false;
        }
        /// <summary>
        /// 得到权限
        /// </summary>
        /// <returns></returns>
        private CsExtLimit _GetLimit(int index)
        {
            // The cases assume the combo items are in this order. Any other index, including -1
            // for no selection, falls back to the PBX level.
            switch (index)
            {
                case 0:
                    {
                        return CsExtLimit.ExtLimitPbx;
                    }
                case 1:
                    {
                        return CsExtLimit.ExtLimitInteral;
                    }
                case 2:
                    {
                        return CsExtLimit.ExtLimitCity;
                    }
                case 3:
                    {
                        return CsExtLimit.ExtLimitNational;
                    }
                case 4:
                    {
                        return CsExtLimit.ExtLimitInterNational;
                    }
                default:
                    {
                        return CsExtLimit.ExtLimitPbx;
                    }
            }
        }
        /// <summary>
        /// 添加分机命令事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnManageAddClick(object sender, RoutedEventArgs e)
        {
            try
            {

                var extenList = new List<string>();
                // The selection is copied first because removing items from the bound collection
                // changes SelectedItems, and it must not change while being enumerated.
                foreach (string ext in LViewWaitExt.SelectedItems)
                {
                    _mSetExtenList.Add(ext);
                    extenList.Add(ext);
                }
                foreach (string ext in extenList)
                {
                    _mWaitExtens.Remove(ext);
                    _mSelectedExtens.Add(ext);
                }
                // The count comes from the view after the moves, so it shows the full chosen list,
                // not just this batch.
                LblSetMemberCount.Content = LViewSelectedExt.Items.Count;
                BtnApply.IsEnabled = true;
            }
            catch (Exception exception)
            {

                Logger.Error(exception);
            }

        }

        /// <summary>
        /// 移除分机命令事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnManageRemoveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var extenList = new List<string>();
                foreach (string ext in LViewSelectedExt.SelectedItems)
                {
                    // List.Remove drops only the first matching entry.
                    _mSetExtenList.Remove(ext);
                    extenList.Add(ext);
                }
                foreach (string ext in extenList)
                {
                    _mSelectedExtens.Remove(ext);
                    _mWaitExtens.Add(ext);
                }
                // Apply is turned off only when no extensions remain. A partial removal leaves any
                // pending change enabled.
                if (_mSetExtenList.Count == 0)
                {
                    BtnApply.IsEnabled = false;
                }
                LblSetMemberCount.Content = LViewSelectedExt.Items.Count;
            }
            catch (Exception exception)
            {

                Logger.Error(exception);
            }
        }

        private void CmbSetRightsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Changing the level re-enables Apply only when extensions are chosen, so the same
                // list can be sent again with a different level.
                if (_mSetExtenList.Count > 0)
                {
                    BtnApply.IsEnabled = true;
                }
            }
            catch (Exception exception)
            {

                Logger.Error(exception);
            }
        }

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This runs on every close path (Cancel, the close icon, Esc, Save) and clears the
            // flag set in the constructor.
            SubWinController.GetInstance().SetExtenRightsWinShow(false);
        }
        #endregion
    }

}
