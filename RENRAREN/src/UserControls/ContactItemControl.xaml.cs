/*
 * Represents one contact entry. Callers fill the public properties and call UpdateToolTip to
 * refresh the displayed name, tooltip and sex icon. The entry reports user actions through its
 * events. The context menu is rebuilt on each opening: it pulls group names through
 * GetGroupListEvent and GetCompanyGroupListEvent and picks call or transfer wording from the
 * current talk state. Menu clicks and mouse gestures only raise events, so moving, syncing,
 * updating, deleting and calling are left to subscribers. GetContactorEntity packs the properties
 * into an entity.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RENRAREN.Entities;
using RENRAREN.Utilities;

namespace RENRAREN.UserControls
{
    public partial class ContactItemControl
    {
        /// <summary>
        /// These are the prefixes for the two number menu items: a plain call, a transfer, or a
        /// cancel when the number is the one currently being called out.
        /// </summary>
        private const string StrCallOut = "拨打号码: ";
        private const string StrTransferTo = "转接到号码: ";
        private const string StrCancelCallOut = "取消拨打号码: ";
        private const string StrRemarkInfo = " ({0})";
        private const string StrDots = "...";
        /// <summary>
        /// This is the name of the first number menu item; MenuItemNumClick compares against it to
        /// tell number 1 from number 2.
        /// </summary>
        private const string StrMenuName = "MItemNum1";
        private const string StrContactToolTip = "姓名  : {0}\r\n性别  : {1}\r\n电话1: {2}\r\n电话2: {3}\r\nEmail: {4}\r\nQQ    : {5}\r\n备注  : {6}";
        private const string StrPersona = "个人";
        private const string StrCompany = "企业";

        private BitmapImage _biGroupGroup;
        private BitmapImage _biContactCall;
        private BitmapImage _biContactTransfer;
        private BitmapImage _biContactMan;
        private BitmapImage _biContactWoman;
        /// <summary>
        /// Set each time the context menu opens and read when a number item is clicked, so a click
        /// reports the mode that was shown when the menu was built.
        /// </summary>
        private bool _isTransfer;

        public ContactItemControl()
        {
            InitializeComponent();
            InitBitmapImages();
            ContactId = 0;
            ContactName = string.Empty;
            Sex = 0;
            Phone1 = string.Empty;
            Phone2 = string.Empty;
            Email = string.Empty;
            Qq = string.Empty;
            Remark = string.Empty;
            Group = string.Empty;
            GroupId = 0;
            _isTransfer = false;
        }

        private void InitBitmapImages()
        {
            _biGroupGroup = new BitmapImage(new Uri(@"..\Resource\group_group.png", UriKind.Relative));
            _biContactCall = new BitmapImage(new Uri(@"..\Resource\contact_call.png", UriKind.Relative));
            _biContactTransfer = new BitmapImage(new Uri(@"..\Resource\contact_transfer.png", UriKind.Relative));
            _biContactMan = new BitmapImage(new Uri(@"..\Resource\contact_man.png", UriKind.Relative));
            _biContactWoman = new BitmapImage(new Uri(@"..\Resource\contact_woman.png", UriKind.Relative));
        }

        public long ContactId { set; get; }
        public string ContactName { set; get; }
        public int Sex { set; get; }
        public string Phone1 { set; get; }
        public string Phone2 { set; get; }
        public string Email { set; get; }
        public string Qq { set; get; }
        public string Remark { set; get; }
        public string Group { set; get; }
        public long GroupId { set; get; }
        /// <summary>
        /// True for personal-book contacts and false for company ones; it drives the move label,
        /// the sync item and the permission check.
        /// </summary>
        public bool IsInPerson { set; get; }
        public GroupItemControl FatherNode { set; get; }

        #region Define Event
        public delegate List<string> GetGroupListHandle();
        public event GetGroupListHandle GetGroupListEvent;

        public delegate List<string> GetCompanyGroupListHandle();
        public event GetCompanyGroupListHandle GetCompanyGroupListEvent;

        public delegate void UpdateContactHandle(object sender);
        public event UpdateContactHandle UpdateContactEvent;

        public delegate void DeleteContactHandle(object sender);
        public event DeleteContactHandle DeleteContactEvent;

        /// <summary>
        /// isNum1 tells which of the two phones was chosen, and isTransfer carries the mode
        /// captured when the menu opened.
        /// </summary>
        public delegate void CallContactHandle(object sender, bool isNum1, bool isTransfer);
        public event CallContactHandle CallContactEvent;

        public delegate void MoveContactHandle(object sender, string newGroup);
        public event MoveContactHandle MoveContactEvent;

        public delegate void SyncToCompanyContactHandle(object sender, string newGroup);
        public event SyncToCompanyContactHandle SyncToCompanyContactEvent;

        public delegate void ColorChangeHandle(object sender);
        public event ColorChangeHandle ColorChangeEvent;
        #endregion

        #region Handle Event

        /// <summary>
        /// The clicked item's header is the target group name, as set when the menu was built.
        /// Raising an event with no subscriber throws, and the exception is only logged, as in the
        /// other handlers.
        /// </summary>
        public void MoveToGroupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = (MenuItem)sender;
                string newGroup = (string)menuItem.Header;
                MoveContactEvent(this, newGroup);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public void SyncToCompanyGroupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = (MenuItem)sender;
                string newGroup = (string)menuItem.Header;
                SyncToCompanyContactEvent(this, newGroup);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MenuItemUpdateClick(object sender, RoutedEventArgs e)
        {
            try
            {
                UpdateContactEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }


        private void MenuItemDelClick(object sender, RoutedEventArgs e)
        {
            try
            {
                DeleteContactEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MenuItemNumClick(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = (MenuItem) sender;
                CallContactEvent(this, menuItem.Name == StrMenuName, _isTransfer);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void ContextMenuOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                List<MenuItem> allMenuItems = new List<MenuItem>();
                // Group names come from the event subscriber. The contact's own group is left out,
                // so the contact is never offered a move into the group it is already in.
                List<string> fatherNode = GetGroupListEvent();
                foreach (string strGroup in fatherNode)
                {
                    if (Group != strGroup)
                    {
                        Image image = new Image();
                        image.Source = _biGroupGroup;
                        MenuItem item = new MenuItem { Header = strGroup, Icon = image };
                        item.Click += MoveToGroupClick;
                        allMenuItems.Add(item);
                    }
                }
                MItemMove.ItemsSource = allMenuItems;
                // The header text is used as a format string for the personal or company label.
                // After the first substitution no placeholder is left, so later openings leave the
                // text unchanged.
                MItemMove.Header = string.Format(MItemMove.Header.ToString(), IsInPerson ? StrPersona : StrCompany);

                if (IsInPerson)
                {
                    MItemSyncToCompany.Visibility = Visibility.Visible;
                    // With company-address rights, the sync submenu lists every company group with
                    // none excluded. Without those rights the item stays visible but disabled.
                    if (UserRights.IsAllowCompanyAddress)
                    {
                        List<MenuItem> allNewMenuItems = new List<MenuItem>();
                        List<string> fatherNewNode = GetCompanyGroupListEvent();
                        foreach (string strGroup in fatherNewNode)
                        {
                            Image image = new Image();
                            image.Source = _biGroupGroup;
                            MenuItem item = new MenuItem { Header = strGroup, Icon = image };
                            item.Click += SyncToCompanyGroupClick;
                            allNewMenuItems.Add(item);
                        }
                        MItemSyncToCompany.ItemsSource = allNewMenuItems;
                    }
                    else
                    {
                        MItemSyncToCompany.IsEnabled = false;
                    }
                }
                string strContentNum1 = StrCallOut;
                string tmpContentNum2 = StrCallOut;
                string ExtOfCurrent = CommonMgr.GetInstance().GetCallOutNum();
                Image num1Image = new Image();
                num1Image.Source = _biContactCall;
                Image num2Image = new Image();
                num2Image.Source = _biContactCall;
                // Reset on every opening so a previous transfer state does not carry over.
                _isTransfer = false;
                // A non-empty talk type switches both items to transfer mode with the transfer
                // icon. A number equal to the current call-out number is labelled cancel instead,
                // and an empty call-out number never matches.
                if (ExpandInfo.GetInstance().GetStrTalkType().Length > 0)
                {
                    strContentNum1 = (ExtOfCurrent.Length > 0 && Phone1 == ExtOfCurrent) ? StrCancelCallOut : StrTransferTo;
                    tmpContentNum2 = (ExtOfCurrent.Length > 0 && Phone2 == ExtOfCurrent) ? StrCancelCallOut : StrTransferTo;
                    num1Image.Source = _biContactTransfer;
                    num2Image.Source = _biContactTransfer;
                    _isTransfer = true;
                }
                MItemNum1.Header = strContentNum1 + Phone1;
                MItemNum2.Header = tmpContentNum2 + Phone2;
                MItemNum1.Icon = num1Image;
                MItemNum2.Icon = num2Image;

                // Company contacts without company-address rights can still be called, but moving,
                // editing and deleting are disabled.
                if (!IsInPerson && !UserRights.IsAllowCompanyAddress)
                {
                    MItemMove.IsEnabled = false;
                    MItemUpdate.IsEnabled = false;
                    MItemDel.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public void UpdateToolTip()
        {
            try
            {
                string strRemark;
                // When GetStrLimit with 20 returns something other than Remark, the shortened text
                // plus dots is shown in parentheses after the name. An unchanged remark is shown
                // whole, and an empty one adds nothing.
                string strLimitRemark = Utils.GetStrLimit(Remark, 20);
                if (Remark.Length == 0)
                {
                    strRemark = string.Empty;
                }
                else if (strLimitRemark != Remark)
                {
                    strRemark = string.Format(StrRemarkInfo, strLimitRemark + StrDots);
                }
                else
                {
                    strRemark = string.Format(StrRemarkInfo, Remark);
                }
                TxbName.Text = ContactName + strRemark;
                // The tooltip shows the full remark. Sex 1 labels the tooltip female and every
                // other value male, while the icon uses the man image only for 0.
                SPanelContact.ToolTip = string.Format(StrContactToolTip, ContactName, Sex == 1 ? "女" : "男", Phone1, Phone2, Email, Qq, Remark);

                ImgSex.Source = Sex == 0 ? _biContactMan : _biContactWoman;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion

        #region Other Control
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Only a double click opens editing, by raising the same event as the Update menu
            // item.
            if (e.ClickCount == 2)
            {
                try
                {
                    UpdateContactEvent(this);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // The hover tint is applied only when no background is set, so a colour set from
            // outside is kept. Leaving clears only the hover tint, which is found by reference
            // comparison with the shared Brushes.LightBlue.
            if (Background == null)
            {
                Background = Brushes.LightBlue;
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (Background == Brushes.LightBlue)
            {
                Background = null;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            try
            {
                // Any mouse button press raises ColorChangeEvent with this entry as sender.
                ColorChangeEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion

        public ContactorEntity GetContactorEntity()
        {
            // IsInPerson and FatherNode are not part of the entity.
            return new ContactorEntity(ContactName, ContactId, GroupId, Group, Sex, Phone1, Phone2, Email, Qq,
                                       Remark);
        }
    }
}
