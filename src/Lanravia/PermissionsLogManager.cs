/*
 * Writes administrator operation logs and gives each log type a display name. The names come from
 * a table built once, lazily, by asking every concrete IPermissionsLogType with a parameterless
 * constructor in its assembly for its entries. Text fields pass through StringHelper.GetLength2
 * with lengths 100, 200 and 50, and optional data is stored as JSON. The time and client address
 * are stamped at insert.
 */
using Lanravia.DAL;
using Lanravia.Models;
using Lanravia.PermissionsLogType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 管理员操作日志
    /// </summary>
    public static class PermissionsLogManager
    {
        /// <summary>
        /// 所有日志类型的显示名（类型名 → 显示名），由各 IPermissionsLogType 的 RegistTo 注册，首次使用时收集一次
        /// </summary>
        static readonly Lazy<Dictionary<string, string>> logTypeNames = new Lazy<Dictionary<string, string>>(() =>
        {
            var dic = new Dictionary<string, string>();
            // Types are sorted by full name, so when two types register the same key, the first in
            // ordinal name order wins, whatever order reflection returns.
            var types = typeof(IPermissionsLogType).Assembly.GetTypes()
                .Where(t => typeof(IPermissionsLogType).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
            foreach (var type in types)
            {
                var list = ((IPermissionsLogType)Activator.CreateInstance(type)).RegistTo();
                if (list == null) continue;
                foreach (var item in list)
                    if (!dic.ContainsKey(item.Key)) dic.Add(item.Key, item.Value);
            }
            return dic;
        });

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="logType">日志类型（Lanravia.PermissionsLogType 中的枚举值）</param>
        /// <param name="adminId">管理员ID</param>
        /// <param name="userName">管理员用户名</param>
        /// <param name="name">管理员姓名</param>
        /// <param name="title">日志标题</param>
        public static bool Insert(System.Enum logType, long adminId, string userName, string name, string title)
        {
            return Insert(logType, adminId, userName, name, title, null);
        }

        /// <summary>
        /// 写入日志，附带相关数据（存为 JSON）
        /// </summary>
        public static bool Insert(System.Enum logType, long adminId, string userName, string name, string title, object data)
        {
            // The enum member's name is the lookup key. A value with no registered display name is
            // stored with its own text as the display name, and a null logType gives empty text.
            string typeName = logType?.ToString() ?? string.Empty;
            var model = new PermissionsLog
            {
                LogType = StringHelper.GetLength2(typeName, 100),
                LogTypeName = StringHelper.GetLength2(logTypeNames.Value.TryGetValue(typeName, out var display) ? display : typeName, 200),
                AdminId = adminId,
                UserName = StringHelper.GetLength2(userName, 50),
                Name = StringHelper.GetLength2(name, 50),
                Title = title ?? string.Empty,
                Data = data == null ? string.Empty : JsonHelper.ToJsonString(data),
                AddTime = TimeHelper.Now,
                AddIp = IPUrlHelper.GetIP(),
            };
            // Success means the service returned a positive count. Exceptions from the service are
            // not caught here.
            return PermissionsLogServices.Insert(model) > 0;
        }
    }
}
