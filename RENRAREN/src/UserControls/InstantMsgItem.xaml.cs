/*
 * One chat-history row for a broadcast, queue, personal or error message. The constructor reveals
 * the panel for the message type and fills its name link and text, and clicking a name link raises
 * AddChatNameToSelectEvent with that name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RENRAREN.Utilities;
using ThemedControlsLibrary;

namespace RENRAREN.UserControls
{
    /// <summary>
    /// InstantMsgItem.xaml 的交互逻辑
    /// </summary>
    public partial class InstantMsgItem : StackPanel
    {
        /// <summary>
        /// Timed variant: the time label is shown for every type except BroadCast, and the content
        /// width is fixed at 430 before the panel is filled.
        /// </summary>
        public InstantMsgItem(string time, string name, string content, CsInstantContentType type)
        {
            InitializeComponent();
            if (type != CsInstantContentType.BroadCast)
            {
                LblTime.Visibility = Visibility.Visible;
            }
            LblContent.Width = 430;
            LblTime.Content = time;
            InitContent(name, content, type);
        }

        /// <summary>
        /// Untimed variant: the time label keeps its XAML visibility and the content keeps its XAML
        /// width.
        /// </summary>
        public InstantMsgItem(string name, string content, CsInstantContentType type)
        {
            InitializeComponent();
            InitContent(name, content, type);
        }

        /// <summary>
        /// Each listed type reveals only its own panel. Error ignores name and content and shows
        /// StrErrorIm in red, and an unlisted type leaves every panel hidden.
        /// </summary>
        private void InitContent(string name, string content, CsInstantContentType type)
        {
            switch (type)
            {
                case CsInstantContentType.BroadCast:
                    WPanelBroadCast.Visibility = Visibility.Visible;
                    LinkLblBCName.Content = name;
                    TbContent.Text = content;
                    break;

                case CsInstantContentType.Queue:
                    WPanelQueue.Visibility = Visibility.Visible;
                    LinkLblQueueName.Content = name;
                    TbContent.Text = content;
                    break;

                case CsInstantContentType.PersonalOut:
                    WPanelPersonalOut.Visibility = Visibility.Visible;
                    LinkLblPersonalOutName.Content = name;
                    TbContent.Text = content;
                    break;

                case CsInstantContentType.PersonalIn:
                    WPanelPersonalIn.Visibility = Visibility.Visible;
                    LinkLblPersonalInName.Content = name;
                    TbContent.Text = content;
                    break;

                case CsInstantContentType.Error:
                    LblContent.Margin = new Thickness(0, -3, 0, 0);
                    LblContent.Foreground = Brushes.Red;
                    TbContent.Text = StrErrorIm;
                    break;
            }
        }

        private static readonly string StrErrorIm = "消息发送失败！";

        #region 加会释放

        public delegate void AddChatNameToSelect(string name);
        public event AddChatNameToSelect AddChatNameToSelectEvent;

        /// <summary>
        /// Takes the name from the clicked LinkLabel's content. With no subscriber the event is
        /// null, so the call throws and the catch only logs it.
        /// </summary>
        private void LinkLblNameClick(object sender, RoutedEventArgs e)
        {
            try
            {
                LinkLabel ll = (LinkLabel) sender;
                string name = ll.Content.ToString();
                AddChatNameToSelectEvent(name);
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
            }
        }

        #endregion
    }
}
