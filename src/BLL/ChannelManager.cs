/*
 * Loads a site's channels from the data layer and answers lookups on them: a single channel by ID
 * through a cache, and lists filtered by channel type, an extra predicate, the enabled flag and
 * the login flag. GetList is not cached here and returns the site's channels in ID order.
 * GetAllChildList relies on that order being a preorder walk of the channel tree, with Leveled as
 * the depth. Filter combines the optional conditions into one delegate that runs on the loaded
 * list, and RemoveCache drops every cached channel at once.
 */
using Lanravia.DAL;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.BLL
{
    /// <summary>
    /// 栏目
    /// </summary>
    public static class ChannelManager
    {
        /// <summary>
        /// Prefix shared by the cache keys and RemoveCache; both must use the same value or removal
        /// stops matching the entries.
        /// </summary>
        static string Command = "Channel";

        /// <summary>
        /// 按ID取栏目（缓存）
        /// </summary>
        public static Channel GetModelbyCacheId(long id)
        {
            // For example, id 5 gives the key "Channel_Cache_5".
            string key = Command + "_Cache_" + id;
            var model = CacheHelper.Get(key) as Channel;
            if (model == null)
            {
                model = ChannelServices.GetModelbyId(id);
                // A missing channel is not cached, so each lookup of an unknown ID goes back to
                // the data layer.
                if (model != null) CacheHelper.Set(key, model);
            }
            return model;
        }

        /// <summary>
        /// 栏目的详情地址模板（含 {channelId}、{articleId}），栏目不存在时返回 null
        /// </summary>
        public static string GetChannelChildUrl(long channelId)
        {
            // Yields null rather than throwing when the channel does not exist.
            return GetModelbyCacheId(channelId)?.ChildUrl;
        }

        /// <summary>
        /// 站点的栏目（ID → 栏目），按ID排序
        /// </summary>
        /// <param name="webId">站点ID</param>
        /// <param name="webInfoChannelTypeId">栏目类型ID，0 为所有类型</param>
        /// <param name="linqWhere">附加条件，null 为无</param>
        /// <param name="onlyStatus">是否只取启用的栏目</param>
        /// <param name="onlyNotLogin">是否只取无需登录的栏目</param>
        public static Dictionary<long, Channel> GetAllIDTitleByType(long webId, long webInfoChannelTypeId, Expression<Func<Channel, bool>> linqWhere = null, bool onlyStatus = false, bool onlyNotLogin = false)
        {
            var dic = new Dictionary<long, Channel>();
            // The type filter runs after Filter, and type 0 lets every type through; the indexer
            // assignment keeps the last channel for an ID instead of throwing on a duplicate.
            foreach (var m in GetList(webId).Where(Filter(linqWhere, onlyStatus, onlyNotLogin)))
                if (webInfoChannelTypeId == 0 || m.WebInfoChannelTypeId == webInfoChannelTypeId) dic[m.ID] = m;
            return dic;
        }

        /// <summary>
        /// 站点某栏目下的全部栏目（按ID排序，即树的先序；parentId 为 0 时为站点的全部栏目）
        /// </summary>
        /// <param name="webId">站点ID</param>
        /// <param name="parentId">上级栏目ID，0 为顶级</param>
        /// <param name="linqWhere">附加条件，null 为无</param>
        /// <param name="onlyStatus">是否只取启用的栏目</param>
        /// <param name="onlyNotLogin">是否只取无需登录的栏目</param>
        public static IList<Channel> GetAllChildList(long webId, long parentId, Expression<Func<Channel, bool>> linqWhere = null, bool onlyStatus = false, bool onlyNotLogin = false)
        {
            var all = GetList(webId);
            IEnumerable<Channel> list = all;
            // A parentId of 0 or less keeps the whole site list.
            if (parentId > 0)
            {
                //栏目表没有上级列：栏目按先序排列，上级之后层级更深的连续栏目即其下级
                int index = all.FindIndex(m => m.ID == parentId);
                // An unknown parent gives an empty list rather than the whole site.
                if (index < 0) return new List<Channel>();
                var parent = all[index];
                // For example, with depths A1, B2, C3, D2, E1 and parent A, the result is B, C and
                // D; it stops at E, the first channel that is not deeper than A.
                list = all.Skip(index + 1).TakeWhile(m => m.Leveled > parent.Leveled);
            }
            // The filter runs after the subtree is cut out, so a filtered-out channel does not end
            // the run of descendants early.
            return list.Where(Filter(linqWhere, onlyStatus, onlyNotLogin)).ToList();
        }

        /// <summary>
        /// 站点的全部栏目，按ID排序
        /// </summary>
        static List<Channel> GetList(long webId)
        {
            return ChannelServices.GetAllList(0, m => m.WebInfoId == webId, m => m.ID, false).ToList();
        }

        /// <summary>
        /// 附加条件
        /// </summary>
        static Func<Channel, bool> Filter(Expression<Func<Channel, bool>> linqWhere, bool onlyStatus, bool onlyNotLogin)
        {
            // Starts from an always-true expression so each option adds one condition with And;
            // with no options, every channel passes.
            var exp = MyExtensions.True<Channel>();
            if (linqWhere != null) exp = exp.And(linqWhere);
            if (onlyStatus) exp = exp.And(m => m.Status);
            if (onlyNotLogin) exp = exp.And(m => !m.IsLogin);
            // Compiled to a delegate, so these conditions are applied in memory to the already
            // loaded list.
            return exp.Compile();
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }
    }
}
