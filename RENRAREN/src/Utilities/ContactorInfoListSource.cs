using System.Collections.ObjectModel;
using RENRAREN.Entities;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// 数据源绑定列表体类
    /// </summary>
    public class ContactorInfoListSource : ObservableCollection<ContactorEntity>
    {
        /// <summary>
        ///  数据源绑定列表实例添加数据方法
        /// </summary>
        /// <param name="contactorId">编号</param>
        /// <param name="contactorName">姓名</param>
        /// <param name="groupId">组id</param>
        /// <param name="groupName">组名</param>
        /// <param name="sex">性别</param>
        /// <param name="phone1">手机号码1</param>
        /// <param name="phone2">手机号码2</param>
        /// <param name="remark">备注</param>
        /// <returns>是否添加数据成功</returns>
        public bool AddContactor(long contactorId, string contactorName, long groupId, string groupName, int sex, string phone1, string phone2,string email,string qq,string remark)
        {
            // The entity constructor takes the name before the id, the reverse of this method's
            // order.
            Add(new ContactorEntity(contactorName, contactorId, groupId, groupName, sex, phone1, phone2,email,qq,remark));
            return true;
        }
    }
}
