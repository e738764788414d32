/*
 * Holds per-user context for file loading. The constructor captures the current user name and
 * client version from CommonMgr, the application's base directory and a new HttpOperation, and
 * keeps them in read-only fields. Constants supply a per-user file-name format for the hot-key
 * file and three fixed keywords.
 */
using System;


namespace RENRAREN.Utilities
{
    /// <summary>
    /// 处理错误文件下载和热键文件下载
    /// </summary>
    public class LoadFiles
    {
        private const string StrHotKeyFileFormat = "MyQuickKeyDown_{0}.xml";

        private const string StrInsert = "insert";
        private const string StrBreak = "break";
        private const string StrMessage = "message";

        private readonly string _userName;
        //基路径
        private readonly string _baseDirectory;
        //http请求处理
        private readonly HttpOperation _htOperation;
        //当前客户端的主版本号
        private readonly int _currentVersion;
        public LoadFiles()
        {
            this._userName = CommonMgr.GetInstance().GetUserName();
            this._baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            this._htOperation = new HttpOperation();
            this._currentVersion = CommonMgr.GetInstance().GetCurrentVersion();
        }

        public void LoadLockFile()
        {
        }

        public void LoadHotKeyFile()
        {
        }
    }
}
