using Lanravia.Enum;
using System;

namespace Lanravia
{
    /// <summary>
    /// 商品字段设置
    /// </summary>
    [Serializable]
    public class ProductConfig : IModels
    {
        /// <summary>
        /// Identity of this field setting. The class is marked Serializable, so renaming or
        /// retyping any member changes the shape of data written by field-based serializers.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Defaults to 0 when not assigned; nothing in this class links it to another record.
        /// </summary>
        public long Pid { get; set; }

        /// <summary>
        /// 禁用
        /// </summary>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// 必须
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// 验证类型
        /// </summary>
        public FormValidType FormValidType { get; set; }

        /// <summary>
        /// 数据验证
        /// </summary>
        public RegexEnum ValidList { get; set; }

        /// <summary>
        /// 字段标题
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// 字段标题
        /// </summary>
        public string Title { get; set; } = "";

        /// <summary>
        /// 字段类型
        /// </summary>
        public DoNetControl DoNetControl { get; set; } = DoNetControl.Text;

        /// <summary>
        /// 参数
        /// </summary>
        public string Param { get; set; } = "";

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; } = "";

        /// <summary>
        /// 联动
        /// </summary>
        public string OnShow { get; set; } = "";

        /// <summary>
        /// 列表显示
        /// </summary>
        public bool IsDisplay { get; set; } = true;

        /// <summary>
        /// 最小长度
        /// </summary>
        public string MinLength { get; set; } = Int64.MinValue.ToString();

        /// <summary>
        /// 最大长度
        /// </summary>
        public string MaxLength { get; set; } = Int64.MaxValue.ToString();

        /// <summary>
        /// 长度错误提示
        /// </summary>
        public string LengthError { get; set; } = "";

        /// <summary>
        /// 验证错误提示
        /// </summary>
        public string ValidError { get; set; } = "";

        /// <summary>
        /// Key of the owning WebInfoChannelType. The name follows the Entity Framework pattern that
        /// pairs a foreign key with the virtual navigation property below. As a non-nullable long
        /// it stays 0 until set.
        /// </summary>
        public long WebInfoChannelTypeId { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加Ip
        /// </summary>
        public string AddIp { get; set; } = "";

        /// <summary>
        /// 父类
        /// </summary>
        public virtual WebInfoChannelType WebInfoChannelType { get; set; }
    }
}
