/*
 * A paging bar for a list of records. Setting Count derives the page count from the current page
 * size and refreshes the totals and the four navigation buttons. The First, Previous, Next and
 * Last handlers move the zero-based PageIndex and then raise PageIndexChanging, so the owner can
 * load that page. The combo box changes only the page size. The page count is recomputed the next
 * time Count is assigned, so the size has to be chosen before Count is set. The go-to box clamps
 * typed page numbers to the page count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RENRAREN.Utilities;
using System.Globalization;

namespace RENRAREN.UserControls
{
    /// <summary>
    /// Pagernation.xaml 的交互逻辑
    /// </summary>
    public partial class Pagernation : UserControl
    {
        /// <summary>
        /// Raised from Init with the new zero-based page index, only after a button click changes
        /// the page.
        /// </summary>
        public event PagerIndexChangingEvent PageIndexChanging;
        private int _pageIndex;                         // 当前页

        private int _pageCount;                         // 共有页数

        private int _count;                             // 记录总数

        public Pagernation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 获取当前页索引
        /// </summary>
        public int PageIndex
        {
            get
            {
                return this._pageIndex;
            }
            set
            {
                this._pageIndex = value;
                // The index is stored zero-based but shown one-based, e.g. _pageIndex 0 displays
                // "1" in both the label and the go-to box.
                this.TblIndex.Text = (this._pageIndex + 1).ToString(CultureInfo.InvariantCulture);
                this.TxtBoxGotoNum.Text = (this._pageIndex + 1).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The default of 30 matches combo index 0 in the selection handler.
        /// </summary>
        private int _pageSize = 30;
        /// <summary>
        /// 获取每页显示数据大小
        /// </summary>
        public int PageSize
        {
            get
            {
                return this._pageSize;
            }
            set
            {
                // Setting the size does not recompute _pageCount; that happens only in the Count
                // setter.
                this._pageSize = value;
            }
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public int Count
        {
            get
            {
                return this._count;
            }
            set
            {
                this._count = value;

                if (this._count == 0)
                {
                    this._pageCount = 0;
                }
                else
                {
                    // Ceiling division: 61 records at 30 per page give 61 / 30 = 2 plus 1 for the
                    // remainder, so 3 pages; 60 records give exactly 2.
                    this._pageCount = (this._count % this._pageSize == 0) ? (this._count / this._pageSize) : (this._count / this._pageSize + 1);
                }

                this.txtAll.Text = this._count.ToString(CultureInfo.InvariantCulture);
                this.TblTotalPages.Text = this._pageCount.ToString(CultureInfo.InvariantCulture);
                // Passing null refreshes the buttons without raising PageIndexChanging; PageIndex
                // itself is left as it was.
                this.Init(null);
            }
        }

        /// <summary>
        /// 初始化按钮状态
        /// </summary>
        /// <param name="e"></param>
        private void Init(EventArgs e)
        {
            try
            {
                this.InitButton();
                // A non-null argument comes only from the click handlers, so the event fires on
                // navigation but not on a Count change.
                if (e != null)
                {
                    this.PageIndexChanging(this.PageIndex, e);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // Failures, including any thrown by event subscribers, are logged and shown in a
                // message box instead of propagating.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 根据当前页设置翻页按钮状态
        /// </summary>
        private void InitButton()
        {
            // All four buttons are reset to enabled first, and the checks below then disable only
            // the ones that do not apply.
            this.BtnFirst.IsEnabled = true;
            this.BtnPre.IsEnabled = true;
            this.BtnNext.IsEnabled = true;
            this.BtnLast.IsEnabled = true;

            this.BtnFirst.Background = Brushes.SteelBlue;
            this.BtnPre.Background = Brushes.SteelBlue;
            this.BtnNext.Background = Brushes.SteelBlue;
            this.BtnLast.Background = Brushes.SteelBlue;

            // With zero or one page there is nowhere to move, so every button is disabled.
            if (this._pageCount < 2)
            {
                this.BtnFirst.IsEnabled = false;
                this.BtnPre.IsEnabled = false;
                this.BtnNext.IsEnabled = false;
                this.BtnLast.IsEnabled = false;

                this.BtnFirst.Background = Brushes.SlateGray;
                this.BtnPre.Background = Brushes.SlateGray;
                this.BtnNext.Background = Brushes.SlateGray;
                this.BtnLast.Background = Brushes.SlateGray;

                return;
            }

            // On the first page only First and Previous are disabled; the early return leaves Next
            // and Last enabled.
            if (this.PageIndex == 0)
            {
                this.BtnFirst.IsEnabled = false;
                this.BtnPre.IsEnabled = false;

                this.BtnFirst.Background = Brushes.SlateGray;
                this.BtnPre.Background = Brushes.SlateGray;
                return;
            }

            // On the last page, e.g. index 2 of 3 pages, Next and Last are disabled.
            if (this.PageIndex + 1 == this._pageCount)
            {
                this.BtnNext.IsEnabled = false;
                this.BtnLast.IsEnabled = false;

                this.BtnNext.Background = Brushes.SlateGray;
                this.BtnLast.Background = Brushes.SlateGray;
            }
        }

        #region Event

        private void BtnFirstClick(object sender, RoutedEventArgs e)
        {
            this.PageIndex = 0;
            this.Init(e);
        }

        private void BtnPreClick(object sender, RoutedEventArgs e)
        {
            // This guard keeps the index from going below 0 if the click arrives while already on
            // the first page.
            if (this.PageIndex <= 0)
            {
                this.BtnFirst.IsEnabled = false;
                this.BtnPre.IsEnabled = false;
                return;
            }

            this.PageIndex--;
            this.Init(e);
        }

        private void BtnNextClick(object sender, RoutedEventArgs e)
        {
            // This guard keeps the index within range, e.g. with 3 pages it stops at index 2.
            if (this.PageIndex + 1 >= this._pageCount)
            {
                this.BtnNext.IsEnabled = false;
                this.BtnLast.IsEnabled = false;
                return;
            }

            this.PageIndex++;
            this.Init(e);
        }

        private void BtnLastClick(object sender, RoutedEventArgs e)
        {
            // Last is enabled only when there are at least two pages, so an enabled click sets an
            // index of 1 or more.
            this.PageIndex = this._pageCount - 1;
            this.Init(e);
        }

        #endregion

        private void CmbCountPerPageSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Combo positions 0, 1 and 2 map to 30, 50 and 100 records per page; any other
            // selection falls back to 30.
            switch (this.CmbCountPerPage.SelectedIndex)
            {
                case 0:
                    this._pageSize = 30;
                    break;
                case 1:
                    this._pageSize = 50;
                    break;
                case 2:
                    this._pageSize = 100;
                    break;
                default:
                    this._pageSize = 30;
                    break;
            }
        }

        private void TxtBoxGotoNumTextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = this.TxtBoxGotoNum.Text.Trim();
            // A "0" entry, or any entry when there are no pages, is cleared, since neither names a
            // valid page.
            if (this._pageCount == 0 || txt == "0")
            {
                this.TxtBoxGotoNum.Text = string.Empty;
                return;
            }
            else if (txt.Length == 0)
            {
                return;
            }
            // A number above the page count is replaced by it, e.g. "9" with 3 pages becomes "3".
            // That assignment raises this handler again, and it stops there because 3 is not above
            // 3.
            if (Convert.ToInt32(txt) > this._pageCount)
            {
                this.TxtBoxGotoNum.Text = this._pageCount.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
