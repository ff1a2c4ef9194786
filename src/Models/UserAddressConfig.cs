using System;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 收货地址字段设置
    /// </summary>
    public class UserAddressConfig : IModels
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 排序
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
        public FormValidType FormValidType { get; set; } = FormValidType.None;

        /// <summary>
        /// 数据验证
        /// </summary>
        public RegexEnum ValidList { get; set; } = RegexEnum.None;

        /// <summary>
        /// 字段名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 字段标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 字段类型
        /// </summary>
        public DoNetControl DoNetControl { get; set; } = DoNetControl.Text;

        /// <summary>
        /// 参数
        /// </summary>
        public string Param { get; set; } = string.Empty;

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// 联动
        /// </summary>
        public string OnShow { get; set; } = string.Empty;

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
        public string LengthError { get; set; } = string.Empty;

        /// <summary>
        /// 验证错误提示
        /// </summary>
        public string ValidError { get; set; } = string.Empty;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;
    }
}
