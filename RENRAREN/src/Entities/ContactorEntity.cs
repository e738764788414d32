/*
 * Holds one contact's record (group, id, name, sex code, two phone numbers, email, QQ and remark)
 * as plain get/set properties over private fields, all filled once through the constructor. The
 * only derived value is the sex display text, which is recomputed from the integer sex code each
 * time it is read.
 */
namespace RENRAREN.Entities
{
    /// <summary>
    /// 联系人实体类
    /// </summary>
    public class ContactorEntity
    {
        /// <summary>
        /// Group id and group name are stored independently, and nothing here checks that they
        /// belong to the same group.
        /// </summary>
        private long _groupId;
        private string _groupName;
        private long _contactId;
        private string _contactName;
        /// <summary>
        /// Sex is an integer code: 0 shows as 男, and every other value, including 1 or a negative
        /// number, shows as 女.
        /// </summary>
        private int _sexValue;
        /// <summary>
        /// Backing field for the display text. It is overwritten on every read, so it never keeps a
        /// value of its own.
        /// </summary>
        private string _strSexValue;
        private string _phone1Value;
        private string _phone2Value;
        private string _emailValue;
        private string _qqValue;
        private string _remarkValue;

        /// <summary>
        /// 组id
        /// </summary>
        public long GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }

        /// <summary>
        /// 组名
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public long ContactId
        {
            get { return _contactId; }
            set { _contactId = value; }
        }

        /// <summary>
        /// 姓名
        /// </summary>
        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        /// <summary>
        /// 性别（0为男）
        /// </summary>
        public int SexValue
        {
            get { return _sexValue; }
            set { _sexValue = value; }
        }

        /// <summary>
        /// 性别的显示文本
        /// </summary>
        public string StrSexValue
        {
            // The getter recomputes the text from _sexValue and writes it back to _strSexValue.
            // After SexValue = 0 a read gives 男, and a string assigned through the setter is
            // replaced on the next read instead of being returned.
            get { return _strSexValue = _sexValue == 0 ? "男" : "女"; }
            set { _strSexValue = value; }
        }

        /// <summary>
        /// 手机号码1
        /// </summary>
        public string Phone1Value
        {
            get { return _phone1Value; }
            set { _phone1Value = value; }
        }

        /// <summary>
        /// 手机号码2
        /// </summary>
        public string Phone2Value
        {
            get { return _phone2Value; }
            set { _phone2Value = value; }
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string EmailValue
        {
            get { return _emailValue; }
            set { _emailValue = value; }
        }

        /// <summary>
        /// QQ号码
        /// </summary>
        public string QqValue
        {
            get { return _qqValue; }
            set { _qqValue = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string RemarkValue
        {
            get { return _remarkValue; }
            set { _remarkValue = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="contactorName">姓名</param>
        /// <param name="contactorId">编号</param>
        /// <param name="groupId">组id</param>
        /// <param name="groupName">组名</param>
        /// <param name="sex">性别</param>
        /// <param name="phone1">手机号码1</param>
        /// <param name="phone2">手机号码2</param>
        /// <param name="email">邮箱</param>
        /// <param name="qq">QQ号码</param>
        /// <param name="remark">备注</param>
        public ContactorEntity(string contactorName, long contactorId, long groupId, string groupName, int sex, string phone1, string phone2, string email, string qq, string remark)
        {
            // The constructor takes the name before the id, the reverse of the field order. The
            // display text is not set here because the getter derives it.
            _contactId = contactorId;
            _contactName = contactorName;
            _groupId = groupId;
            _groupName = groupName;
            _sexValue = sex;
            _phone1Value = phone1;
            _phone2Value = phone2;
            _emailValue = email;
            _qqValue = qq;
            _remarkValue = remark;
        }
    }
}
