/*
 * Supplies the user-address configuration's controller and command names, each built from the
 * UserAddressConfig type name. The rest comes from IModelConfigManager.
 */
using System.Linq.Expressions;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using static Lanravia.UIContextBase;



namespace Lanravia.BLL
{
    /// <summary>
    /// 后台设置信息管理 
    /// </summary>
    public class UserAddressConfigManager : IModelConfigManager<UserAddressConfigServices, UserAddressConfig, UserAddress>
    {
        /// <summary>
        /// Evaluates to "UserAddressConfig_ApiManager".
        /// </summary>
        public static string apiController { get { return nameof(UserAddressConfig) + "_ApiManager"; } }
        public static string pageController { get { return nameof(UserAddressConfig) + "_Manager"; } }
        public static string Command { get { return nameof(UserAddressConfig); } }


    }
}
