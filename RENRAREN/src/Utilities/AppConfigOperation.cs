/*
 * Reads and writes appSettings entries in the application's own config file, and logs and swallows
 * any exception. Writes go to the exe's config file on disk, then refresh the cached section so
 * that later reads see them.
 */
using System;
using System.Configuration;

namespace RENRAREN.Utilities
{
    public class AppConfigOperation
    {
        /// <summary>
        /// 获取app.config配置
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        public static string GetAppConfig(string strKey)
        {
            try
            {
                // Keys are matched by exact, case-sensitive string comparison before the indexer
                // is used. If no key matches or an exception occurs, the result is string.Empty
                // rather than null.
                foreach (var key in ConfigurationManager.AppSettings)
                {
                    if ((string)key == strKey)
                    {
                        var appConfig = ConfigurationManager.AppSettings[strKey];
                        return appConfig;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// 修改app.config配置
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SaveConfigurationManager(string key, string value)
        {
            try
            {
                // Existence is checked in the cached settings. Removing the key first makes the
                // following Add a replacement.
                var bNotNull = ConfigurationManager.AppSettings[key] != null;
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                if (bNotNull)
                {
                    config.AppSettings.Settings.Remove(key);
                }
                config.AppSettings.Settings.Add(key, value);
                config.Save(ConfigurationSaveMode.Modified);
                // Without this refresh, GetAppConfig would keep returning the value that was
                // cached before the save.
                ConfigurationManager.RefreshSection("appSettings");//重新加载新的配置文件
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }
    }
}
