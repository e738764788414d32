/*
 * Shows a dialog that adds one address-book contact or changes an existing one. The constructor
 * copies the passed ContactItemControl into the form and picks add or edit from whether the
 * control already has a name. The save handler checks the name, writes the fields back into that
 * same control object and passes it to the event that matches the mode. The caller keeps the
 * control and the list, and the dialog changes only the control. The remaining handlers close the
 * window, drag it by the title bar or swap the close icon's image.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using RENRAREN.Entities;
using RENRAREN.UserControls;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.BusinessManage.AddressBook
{
    /// <summary>
    /// 添加、编辑联系人
    /// </summary>
    public partial class AddContactDlg
    {
        private const string StrAddTitle = "添加{0}联系人";
        private const string StrEditTitle = "编辑{0}联系人";
        private const string StrCompany = "企业";
        private const string StrPersona = "个人";
        private const string StrNameEmpty = "联系人姓名不能为空！";
        private const string StrNameExist = "通讯录中已经存在该联系人！";

        /// <summary>
        /// Edited in place: the caller's object receives the new values, so it changes even when no
        /// handler is subscribed.
        /// </summary>
        private readonly ContactItemControl _item;
        /// <summary>
        /// Only read here, for the duplicate-name check; the dialog never adds to or removes from
        /// it.
        /// </summary>
        private readonly List<ContactorEntity> _contactList;
        private readonly bool _isEdit;
        private readonly BitmapImage _biCloseHover;
        private readonly BitmapImage _biCloseNormal;

        public delegate void ContactHandle(ContactItemControl item);

        /// <summary>
        /// 新联系人，由通讯录加入分组
        /// </summary>
        public event ContactHandle AddContactEvent;

        /// <summary>
        /// 已有联系人修改后，item.Tag为修改前的姓名
        /// </summary>
        public event ContactHandle UpdateContactInfoEvent;

        /// <summary>
        /// A new item comes with an empty name, so a named item is edited and an unnamed one added.
        /// </summary>
        public AddContactDlg(ContactItemControl item, List<ContactorEntity> list, bool isCompany)
        {
            InitializeComponent();
            _biCloseHover = new BitmapImage(new Uri("..\\..\\..\\Resource\\close_hover.png", UriKind.Relative));
            _biCloseNormal = new BitmapImage(new Uri("..\\..\\..\\Resource\\close_normal.png", UriKind.Relative));
            _item = item;
            _contactList = list;
            _isEdit = !string.IsNullOrEmpty(item.ContactName);

            // {0} takes 企业 or 个人, so an edited company contact gets the title 编辑企业联系人.
            LblTitleInfo.Content = string.Format(_isEdit ? StrEditTitle : StrAddTitle, isCompany ? StrCompany : StrPersona);
            LblGroup.Content = item.Group;
            TxbName.Text = item.ContactName;
            RbtnWoman.IsChecked = item.Sex == 1;
            TxbPhone1.Text = item.Phone1;
            TxbPhone2.Text = item.Phone2;
            TxbEmail.Text = item.Email;
            TxbQq.Text = item.Qq;
            TxbRemark.Text = item.Remark;
            TxbName.Focus();
        }

        private void BtnSaveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string strName = TxbName.Text.Trim();
                if (strName.Length == 0)
                {
                    Utils.ShowWarnMessageBox(StrNameEmpty);
                    TxbName.Focus();
                    return;
                }

                // Edits are matched back to the list by name, so names stay unique.
                if (!(_isEdit && strName == _item.ContactName) && _contactList.Exists(c => c.ContactName == strName))
                {
                    Utils.ShowWarnMessageBox(StrNameExist);
                    TxbName.Focus();
                    return;
                }

                // Must run before ContactName is overwritten: Tag keeps the old name for the
                // update handler. When adding, it takes the item's empty name.
                _item.Tag = _item.ContactName;
                _item.ContactName = strName;
                _item.Sex = RbtnWoman.IsChecked == true ? 1 : 0;
                _item.Phone1 = TxbPhone1.Text.Trim();
                _item.Phone2 = TxbPhone2.Text.Trim();
                _item.Email = TxbEmail.Text.Trim();
                _item.Qq = TxbQq.Text.Trim();
                _item.Remark = TxbRemark.Text.Trim();

                // With no subscriber the item is still changed and the dialog still closes.
                ContactHandle handle = _isEdit ? UpdateContactInfoEvent : AddContactEvent;
                if (handle != null)
                {
                    handle(_item);
                }
                Close();
            }
            catch (Exception ex)
            {
                // After an exception the dialog stays open, and any fields already written stay on
                // _item.
                Logger.Error(ex);
            }
        }

        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void TitleBarMouseMove(object sender, MouseEventArgs e)
        {
            // DragMove needs the left button held, so the drag starts only while it is pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseIconClick(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void CloseIconMouseEnter(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseHover;
        }

        private void CloseIconMouseLeave(object sender, MouseEventArgs e)
        {
            image_close.Source = _biCloseNormal;
        }

        private void HandleEscapeEvent(object sender, KeyEventArgs e)
        {
            // Escape closes without saving, the same as Cancel.
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
