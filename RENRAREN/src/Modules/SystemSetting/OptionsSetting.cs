/*
 * Runs the hot-key part of the options window. It reads the shortcut map, the modifier setting and
 * the smart-key flag from CommonMgr, then shows one text box per action. Each key the user presses
 * is checked before it is recorded. A key edit takes two events: PreviewKeyDown empties the box,
 * then KeyUp either puts back the previous label kept in the box's Tag or writes the new key into
 * _hotKey. The modifier mode decides which forbidden-key table applies: an empty string means
 * single keys, and "Alt" means combined keys. UploadXmlFile hands the edited state back to
 * CommonMgr and then raises HotKeyEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENRAREN.Utilities;

namespace RENRAREN.Modules.SystemSetting
{
    public partial class OptionsSetting
    {
        public delegate void HotKeyHandle();

        public delegate void UpdateAlarmReportHandle(bool isShow);

        public delegate void UpdateTitleHandle(string title);

        #region 字段

        /// <summary>
        /// Raised by UploadXmlFile after the new hot-key settings have been passed to CommonMgr.
        /// </summary>
        public event HotKeyHandle HotKeyEvent;

        /// <summary>
        /// Both warning formats take the label produced by GetStrKey in place of {0}.
        /// </summary>
        private const string StrInvalidKey = "[{0}]不能被设定为快捷键！";
        private const string StrKeyExist = "快捷键[{0}]已经被设定！";

        /// <summary>
        /// Working map from action name to the integer value of its assigned Key. The action name
        /// is the lower-case text box name without its three-letter prefix, such as "hold".
        /// TextBoxKeyUp edits this map in place.
        /// </summary>
        private readonly Dictionary<string, int> _hotKey = new Dictionary<string, int>();
        /// <summary>
        /// An empty string means single-key mode, and any other value means combined mode.
        /// RbtnChecked sets it to either string.Empty or StrAltKey.
        /// </summary>
        private string _strModifierKeys;
        private const string StrAltKey = "Alt";

        /// <summary>
        /// Filled from CommonMgr in InitHotKey. Its entries are copied into the separate _hotKey
        /// dictionary, so edits never change this one.
        /// </summary>
        private Dictionary<string, int> _shortCut = new Dictionary<string, int>();
        private const string StrXmlFileFormat = "MyQuickKeyDown_{0}.xml";
        private const string StrXmlRootNode = "MyQuickKey";
        private const string StrLoadFileFail = "读取文件获取失败!";
        private const string StrModifierKeys = "ModifierKeys";
        private bool _isSmartKeyOpen;
        private const string StrSmartKey = "SmartKey";
        private const string StrOpen = "Open";
        private const string StrClose = "Close";

        /// <summary>
        /// Keys refused in combined (Alt) mode. The top-row digits are allowed here, but several
        /// letters and navigation keys are refused.
        /// </summary>
        private readonly int[] _keyForbidDouble = new[]
                                                 {
                                                     (int) Key.Back, (int) Key.Tab, (int) Key.Return, (int) Key.CapsLock,
                                                     (int) Key.Escape, (int) Key.Space, (int) Key.PageUp, (int) Key.PageDown,
                                                     (int) Key.Up, (int) Key.Down, (int) Key.PrintScreen, (int) Key.Apps,
                                                     (int) Key.F4, (int) Key.F10, (int) Key.LWin, (int) Key.RWin,
                                                     (int) Key.LeftShift, (int) Key.RightShift, (int) Key.LeftCtrl,
                                                     (int) Key.RightCtrl, (int) Key.LeftAlt, (int) Key.RightAlt, (int) Key.System,
                                                     (int) Key.NumPad0, (int) Key.NumPad1, (int) Key.NumPad2, (int) Key.NumPad3,
                                                     (int) Key.NumPad4, (int) Key.NumPad5, (int) Key.NumPad6, (int) Key.NumPad7,
                                                     (int) Key.NumPad8, (int) Key.NumPad9,
                                                     (int) Key.S, (int) Key.B, (int) Key.G, (int) Key.Q, (int) Key.H
                                                 };

        /// <summary>
        /// Keys refused in single-key mode. Unlike the combined list, it includes the top-row
        /// digits D0 to D9 but not the letters or paging keys.
        /// </summary>
        private readonly int[] _keyForbidSingle = new[]
                                                 {
                                                     (int)Key.Back, (int)Key.Tab, (int)Key.Return, (int)Key.CapsLock,
                                                     (int)Key.Escape, (int)Key.Space, (int)Key.PrintScreen,
                                                     (int)Key.D0, (int)Key.D1, (int)Key.D2, (int)Key.D3, (int)Key.D4,
                                                     (int)Key.D5, (int)Key.D6, (int)Key.D7, (int)Key.D8, (int)Key.D9,
                                                     (int)Key.Apps, (int)Key.LWin, (int)Key.RWin,
                                                     (int)Key.LeftShift, (int)Key.RightShift, (int)Key.LeftCtrl,
                                                     (int)Key.RightCtrl, (int)Key.LeftAlt, (int)Key.RightAlt, (int)Key.System,
                                                     (int)Key.NumPad0, (int)Key.NumPad1, (int)Key.NumPad2, (int)Key.NumPad3,
                                                     (int)Key.NumPad4, (int)Key.NumPad5, (int)Key.NumPad6, (int)Key.NumPad7,
                                                     (int)Key.NumPad8, (int)Key.NumPad9
                                                 };
        #endregion

        #region 加载快捷键选项设置
        /// <summary>
        /// Fills the hot-key controls from stored settings and attaches the key handlers. It relies
        /// on _currentVersion, which the constructor sets before calling it.
        /// </summary>
        private void InitHotKey()
        {
            try
            {
                // Pins the maximum size to the design size, so the window can never be enlarged.
                MaxWidth = Width;
                MaxHeight = Height;
                TxbHold.Focus();

                _strModifierKeys = CommonMgr.GetInstance().GetModifierKeys();
                _isSmartKeyOpen = CommonMgr.GetInstance().GetIsSmartKeyOpen();
                _shortCut = CommonMgr.GetInstance().GetShortCut();
                int intValue;
                // Copies entries with Add, so this must run only once per window. A second pass
                // would hit existing keys and throw, and the catch below would only log it.
                foreach (string strKey in _shortCut.Keys)
                {
                    _shortCut.TryGetValue(strKey, out intValue);
                    _hotKey.Add(strKey, intValue);
                }

                // Version -1 or 0 hides the insert, break, message and spy rows, and version 1
                // hides only the message row. Any other value keeps all four.
                switch (_currentVersion)
                {
                    case -1:
                    case 0:
                        TxbInsert.Visibility = Visibility.Collapsed;
                        TblInsert.Visibility = Visibility.Collapsed;
                        TxbBreak.Visibility = Visibility.Collapsed;
                        TblBreak.Visibility = Visibility.Collapsed;
                        TxbMessage.Visibility = Visibility.Collapsed;
                        TblMessage.Visibility = Visibility.Collapsed;
                        TxbSpy.Visibility = Visibility.Collapsed;
                        TblSpy.Visibility = Visibility.Collapsed;
                        break;
                    case 1:
                        TxbMessage.Visibility = Visibility.Collapsed;
                        TblMessage.Visibility = Visibility.Collapsed;
                        break;
                }

                // Missing rights disable the row rather than hide it, so the assigned key is still
                // shown.
                if (UserRights.IsAllowForceBreak == false)
                {
                    TblBreak.IsEnabled = false;
                    TxbBreak.IsEnabled = false;
                }
                if (UserRights.IsAllowForceInsert == false)
                {
                    TxbInsert.IsEnabled = false;
                    TblInsert.IsEnabled = false;
                }
                if (UserRights.IsAllowExtenSpy == false)
                {
                    TxbSpy.IsEnabled = false;
                    TblSpy.IsEnabled = false;
                }

                if (_strModifierKeys.Length == 0)
                {
                    RbtnSingle.IsChecked = true;
                }
                else
                {
                    RbtnDouble.IsChecked = true;
                }

                ChkSmartKey.IsChecked = _isSmartKeyOpen;

                // Handlers are attached only to boxes still visible at this point. The rows the
                // constructor collapses later still keep the handlers they received here.
                foreach (var textBox in WPanelHotKey.Children.OfType<TextBox>())
                {
                    if (textBox.Visibility != Visibility.Collapsed)
                    {
                        textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                        textBox.KeyUp += TextBoxKeyUp;
                        string strName = textBox.Name;
                        // Strips the three-character prefix and lowercases the rest, so "TxbHold"
                        // becomes "hold". Every box name must have at least three characters.
                        string strKey = strName.Substring(3, strName.Length - 3).ToLower();
                        // When the action has no entry, intValue stays 0 (Key.None) and the box
                        // shows "None".
                        _hotKey.TryGetValue(strKey, out intValue);
                        var key = (Key)intValue;
                        textBox.Text = GetStrKey(key);
                        // Tag keeps the last accepted label, and TextBoxKeyUp restores it whenever
                        // an edit is refused or cancelled.
                        textBox.Tag = GetStrKey(key);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
        #endregion

        #region 根据key获取字符串
        private string GetStrKey(Key key)
        {
            // For an enum, GetHashCode returns its underlying integer, which is then compared with
            // the Key constants.
            int intKey = key.GetHashCode();
            // Top-row digits become their digit alone. For example, Key.D7 minus Key.D0 gives 7,
            // so the label is "7".
            if (intKey >= (int)Key.D0 && intKey <= (int)Key.D9)
            {
                int intNum = intKey - (int)Key.D0;
                return intNum.ToString(CultureInfo.InvariantCulture);
            }

            // A fixed set of numeric values maps to short symbol labels, and every other key falls
            // back to its enum name.
            switch (intKey)
            {
                case 22: return "Home";
                case 20: return "PageDown";
                case 84: return "NumPad*";
                case 85: return "NumPad+";
                case 87: return "NumPad-";
                case 88: return "Del";
                case 89: return "NumPad/";
                case 140: return ";";
                case 141: return "=";
                case 142: return ",";
                case 143: return "-";
                case 144: return ".";
                case 145: return "/";
                case 146: return "`";
                case 149: return "[";
                case 150: return "\\";
                case 151: return "]";
                case 152: return "'";
                default: return key.ToString();
            }
        }
        #endregion

        #region 检测快捷键是否被占用
        private bool IsKeyForbid(Key key)
        {
            int intKey = key.GetHashCode();
            // An empty modifier string selects the single-key table. In single mode D5 is refused;
            // in Alt mode D5 passes but S is refused.
            int[] arrKeyForbid = _strModifierKeys.Length == 0 ? _keyForbidSingle : _keyForbidDouble;
            if (arrKeyForbid.Contains(intKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks every stored assignment against the current mode's table. At the first forbidden
        /// key it warns, focuses that action's box and returns true, so later entries go unchecked.
        /// An action name missing from the switch still gets the warning, but focus does not move.
        /// </summary>
        private bool IsKeyConflict()
        {
            foreach (KeyValuePair<string, int> keyValuePair in _hotKey)
            {
                var key = (Key)keyValuePair.Value;
                if (IsKeyForbid(key))
                {
                    Utils.ShowWarnMessageBox(string.Format(StrInvalidKey, GetStrKey(key)));
                    switch (keyValuePair.Key)
                    {
                        case "hold":
                            TxbHold.Focus();
                            break;
                        case "transfer":
                            TxbTransfer.Focus();
                            break;
                        case "pickup":
                            TxbPickup.Focus();
                            break;
                        case "dial":
                            TxbDial.Focus();
                            break;
                        case "leave":
                            TxbLeave.Focus();
                            break;
                        case "insert":
                            TxbInsert.Focus();
                            break;
                        case "break":
                            TxbBreak.Focus();
                            break;
                        case "message":
                            TxbMessage.Focus();
                            break;
                        case "spy":
                            TxbSpy.Focus();
                            break;
                    }

                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 保存到XML文件
        private void UploadXmlFile()
        {
            // Order matters here: CommonMgr is updated before HotKeyEvent, so handlers of that
            // event read the new values.
            XmlString();

            CommonMgr.GetInstance().SetShortCut(_hotKey);
            CommonMgr.GetInstance().SetModifierKeys(_strModifierKeys);
            CommonMgr.GetInstance().SetIsSmartKeyOpen(_isSmartKeyOpen);
            HotKeyEvent();
        }
        
        private void XmlString()
        {
        }
        #endregion

        #region 按下相应的键位
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Tab正常响应其他键做清空处理
            if (e.Key == Key.Tab)
            {
                // Tab passes through untouched so focus can move between the boxes. Any other key
                // empties the box before KeyUp decides what it should show.
                return;
            }
            var txb = sender as TextBox;
            if (txb != null)
            {
                txb.Clear();
            }
        }
        #endregion

        private void SaveHotKeyOption()
        {
        }

        #region KeyUp事件处理
        private void TextBoxKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                var txb = (TextBox)sender;
                // These keys cancel the edit. PreviewKeyDown has already emptied the box, so its
                // previous label is restored from Tag.
                switch (e.Key)
                {
                    case Key.Tab:
                    case Key.Return:
                    case Key.Apps:
                    case Key.Escape:
                        txb.Text = (string)txb.Tag;
                        return;
                }

                Key key = e.Key;
                // The same table check as IsKeyConflict, but for a single key, using the mode
                // selected right now.
                if (IsKeyForbid(key))
                {
                    Utils.ShowWarnMessageBox(string.Format(StrInvalidKey, GetStrKey(key)));
                    txb.Text = (string)txb.Tag;
                    return;
                }

                int intKey = key.GetHashCode();
                string strName = txb.Name;
                string strKey = strName.Substring(3, strName.Length - 3).ToLower();
                int intValue;
                // The loop returns at the first action already holding this key, so _hotKey is
                // only written after the whole scan finds no match.
                foreach (string strtmp in _hotKey.Keys)
                {
                    _hotKey.TryGetValue(strtmp, out intValue);
                    if (intValue == intKey)
                    {
                        // Pressing the key this same action already has changes nothing and shows
                        // no warning.
                        if (strtmp == strKey)
                        {
                            txb.Text = (string)txb.Tag;
                            return;
                        }
                        Utils.ShowWarnMessageBox(string.Format(StrKeyExist, GetStrKey(key)));
                        txb.Text = (string)txb.Tag;
                        return;
                    }
                }

                txb.Text = GetStrKey(key);
                txb.Tag = GetStrKey(key);
                // The indexer adds the action when it had no entry yet, and otherwise replaces the
                // old key.
                _hotKey[strKey] = intKey;

                BtnApply.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        #endregion

        #region 响应单选完成
        /// <summary>
        /// Both radio buttons share this handler, and the sender's name picks the mode. Apply is
        /// enabled even when the mode did not actually change.
        /// </summary>
        private void RbtnChecked(object sender, RoutedEventArgs e)
        {
            BtnApply.IsEnabled = true;
            var rbtn = (RadioButton)sender;
            if (rbtn.Name == RbtnSingle.Name)
            {
                _strModifierKeys = string.Empty;
            }
            else if (rbtn.Name == RbtnDouble.Name)
            {
                _strModifierKeys = StrAltKey;
            }
        }
        #endregion

        #region 智能键响应处理
        private void ChkSmartKeyCheckChanged(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;
            // A null IsChecked (third state) is ignored, so neither the flag nor the Apply button
            // changes.
            if (chk != null && chk.IsChecked != null)
            {
                _isSmartKeyOpen = chk.IsChecked.Value;
                BtnApply.IsEnabled = true;
            }
        }
        #endregion
    }
}
