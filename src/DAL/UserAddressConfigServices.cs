/*
 * Supplies the UserAddress configuration service with a list of member names built from property
 * expressions: the key, the owning user ID and reference, and the add and last IP and time fields.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Lanravia.Models;

namespace Lanravia.DAL
{
    /// <summary>
    /// 用户地址配置
    /// </summary>
    public class UserAddressConfigServices : IModelConfigServices<UserAddressConfig, UserAddress>
    {
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns></returns>
        public override IList<string> UnIncludeColumns()
        {
            // The chain starts from a fresh empty list, and every AddProperty call passes the same
            // true flag.
            return PropertyHelper
                .AddProperty<UserAddress>(new List<string>(), m => m.ID, true)
                .AddProperty(m => m.UserID, true)
                .AddProperty(m => m.User, true)
                .AddProperty(m => m.AddIp, true)
                .AddProperty(m => m.AddTime, true)
                .AddProperty(m => m.LastIp, true)
                .AddProperty(m => m.LastTime, true);
        }

    }
}
