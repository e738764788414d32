/*
 * Holds the night-service target type and number in one object shared across the process and
 * reached through GetInstance. Callers set the two values and read them back, and nothing here
 * checks them.
 */
namespace RENRAREN.Utilities
{
    /// <summary>
    /// 夜间服务设置（目标类型与号码）
    /// </summary>
    internal class NightService
    {
        private static NightService _mInstance;

        /// <summary>
        /// Unknown until SetNightServiceType is called.
        /// </summary>
        private CsExtNightTransferType _nightServiceType = CsExtNightTransferType.ExtNightTransferUnknown;
        private string _nightServiceNum = string.Empty;

        private NightService()
        {
        }

        /// <summary>
        /// 获取夜间服务单例
        /// </summary>
        /// <returns>NightService实例</returns>
        public static NightService GetInstance()
        {
            if (_mInstance != null)
            {
                return _mInstance;
            }
            _mInstance = new NightService();
            return _mInstance;
        }

        public CsExtNightTransferType GetNightServiceType()
        {
            return _nightServiceType;
        }

        public void SetNightServiceType(CsExtNightTransferType type)
        {
            _nightServiceType = type;
        }

        public string GetNightServiceNum()
        {
            return _nightServiceNum;
        }

        public void SetNightServiceNum(string num)
        {
            // null is stored as empty, so GetNightServiceNum never returns null.
            _nightServiceNum = num ?? string.Empty;
        }
    }
}
