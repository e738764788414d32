/*
 * A WPF Expander that represents one contact group, with a header showing the group name and
 * member count and a context menu for group actions. The control does no data work itself. Menu
 * clicks and the inline rename box raise events that the owning code handles, passing this control
 * so the handler can read GroupId, GroupName and IsReName. Exceptions thrown by those handlers are
 * caught and logged. Mouse presses on the control do not toggle it, and the menu's enabled items
 * depend on the group name and on UserRights.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENRAREN.Utilities;

namespace RENRAREN.UserControls
{
    /// <summary>
    ///     Interaction logic for GroupItemControl.xaml
    /// </summary>
    public partial class GroupItemControl : Expander
    {
        #region 委托
        //添加成员
        public delegate void AddContactHandle(object sender);
        //添加组
        public delegate void AddGroupHandle(object sender, RoutedEventArgs routedEventArgs);
        //删除组
        public delegate void DelGroupHandle(object sender);
        //编辑组名称
        public delegate void EditGroupNameHandle(object sender);
        //修改组名称
        public delegate void ReNameGroupHandle(object sender);
        #endregion

        #region 事件
        //添加成员
        public event AddContactHandle AddContactEvent;
        //添加组
        public event AddGroupHandle AddGroupEvent;
        //删除组
        public event DelGroupHandle DelGroupEvent;
        //编辑组名称
        public event EditGroupNameHandle EditGroupNameEvent;
        //修改组名称
        public event ReNameGroupHandle ReNameGroupEvent;        
        #endregion

        //Header信息
        private const string HeaderInfo = "{0}  [{1}]";

        /// <summary>
        /// Created in code rather than in XAML, so whatever code shows the rename box must place it
        /// in the visual tree itself.
        /// </summary>
        public TextBox TxbReName;

        /// <summary>
        /// Hooks the rename box so that gaining focus raises EditGroupNameEvent, and losing focus
        /// or pressing Enter or Tab raises ReNameGroupEvent.
        /// </summary>
        public GroupItemControl()
        {
            InitializeComponent();
            TxbReName = new TextBox
            {
                Width = 150,
                MaxLength = 16
            };
            TxbReName.LostFocus += TxbLostFocus;
            TxbReName.GotFocus += TxbGotFocus;
            TxbReName.KeyDown += TxbKeyDown;
            IsReName = false;
        }

        public long GroupId { get; set; }
        public int ContactCount { get; set; }
        public string GroupName { get; set; }

        public bool IsReName { get; set; }//当前组是否处于重命名状态

        /// <summary>
        /// Read by ContextMenuOpened: personal groups keep their menu items even when company
        /// address rights are not granted.
        /// </summary>
        public bool IsInPerson { get; set; }

        /// <summary>
        /// Any other key returns early, so only Enter or Tab commits the rename.
        /// </summary>
        private void TxbKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key != Key.Return && e.Key != Key.Tab)
                {
                    return;
                }
                           
                ReNameGroupEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void TxbLostFocus(object sender, RoutedEventArgs e)
        {
            try
            {  
                ReNameGroupEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Focusing the rename box counts as starting an edit, so it raises the same event as the
        /// rename menu item.
        /// </summary>
        private void TxbGotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                EditGroupNameEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }


        /// <summary>
        /// The rename is committed when the control loses focus only while IsReName is true. The
        /// base handler is not called.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            try
            {               
                if (IsReName)//如果目前为重命名状态
                {                    
                    ReNameGroupEvent(this);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MenuItemAddContactClick(object sender, RoutedEventArgs e)
        {
            try
            {
                AddContactEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Unlike the other menu handlers, this passes the menu item and its routed args on rather
        /// than this control.
        /// </summary>
        private void MenuItemAddGroupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                AddGroupEvent(sender, e);                
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MenuItemReGroupNameClick(object sender, RoutedEventArgs e)
        {
            try
            {
                EditGroupNameEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void MenuItemDelGroupClick(object sender, RoutedEventArgs e)
        {
            try
            {
                DelGroupEvent(this);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }


        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            //禁用折叠展开功能，仅仅传递业务消息
        }


        /// <summary>
        /// Underscores are doubled so that WPF access-key text shows them literally. For example,
        /// GroupName "A_B" with ContactCount 3 gives "A__B  [3]", which displays as "A_B  [3]".
        /// </summary>
        public void HeaderShow()
        {
            Header = string.Format(HeaderInfo, GroupName.Replace("_","__"), ContactCount);
        }

        /// <summary>
        /// The group named "默认" cannot be renamed or deleted. When the group is not personal and
        /// UserRights.IsAllowCompanyAddress is false, all four menu items are disabled. This
        /// handler only ever disables items.
        /// </summary>
        private void ContextMenuOpened(object sender, RoutedEventArgs e)
        {
            if (GroupName == "默认")
            {
                MItemReGroupName.IsEnabled = false;
                MItemDelGroup.IsEnabled = false;
            }
            if (!IsInPerson && !UserRights.IsAllowCompanyAddress)
            {
                MItemAddContact.IsEnabled = false;
                MItemAddGroup.IsEnabled = false;
                MItemReGroupName.IsEnabled = false;
                MItemDelGroup.IsEnabled = false;
            }
        }
    }
}
