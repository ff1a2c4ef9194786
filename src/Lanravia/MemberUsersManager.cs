/*
 * Static entry points for members, member logs and member files. Member lookup and file listing
 * forward to the data service classes, while the log writer builds its own record.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 会员
    /// </summary>
    public static class MemberUsersManager
    {
        public static MemberUsers GetModelbyId(long id) => MemberUsersServices.GetModelbyId(id);
    }

    /// <summary>
    /// 会员日志
    /// </summary>
    public static class MemberUserLogManager
    {
        public static bool Insert(MemberUsersLogType logType, long userId, string mobile, string email, string userName, string message)
        {
            // Null text fields become empty strings, and the time and client address are stamped
            // here, so callers pass only the content. The result is whatever InsertEntity on the
            // write context returns.
            return MySystemDataServiceBase<MemberUsersLog>.WriteContext.InsertEntity(new MemberUsersLog
            {
                LogType = logType, UserID = userId, Mobile = mobile ?? "", Email = email ?? "", UserName = userName ?? "", Message = message ?? "",
                AddTime = TimeHelper.Now, AddIp = IPUrlHelper.GetIP()
            });
        }
    }

    /// <summary>
    /// 会员上传的文件
    /// </summary>
    public static class UserFilesManager
    {
        public static IList<UserFiles> GetAllList(int count, Expression<Func<UserFiles, bool>> linqWhere)
        {
            return UserFilesServices.GetAllList(count, linqWhere);
        }
    }
}
