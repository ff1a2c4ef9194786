/*
 * Provides the admin operations for after-sales history records: a paged list grid whose action
 * buttons depend on the current admin's menu rights, an edit form chosen by after-sales type, and
 * delete, lookup, list and count calls. Deletes go through AfterSalesHistoryServices, and the
 * cached entries under the Command prefix are cleared only when a delete succeeds. Reads pass
 * straight to AfterSalesHistoryServices or the generic MySystemDataServiceBase. The static Command
 * string ties together the permission names, page URLs and cache prefix used here.
 */
using System;
using System.Collections.Generic;
using Lanravia;
using Lanravia.MySystemData;
using static Lanravia.UIContextBase;
using Lanravia.Models;
using System.Web;
using System.Web.UI;
using System.Xml.XPath;
using System.Linq.Expressions;
using System.Web.UI.WebControls;
using Lanravia.DAL;

namespace Lanravia.BLL
{
	/// <summary>
	/// All members are static, so the class holds no per-instance state beyond the shared Command
	/// string.
	/// </summary>
	public class AfterSalesHistoryManager
	{
		/// <summary>
		/// Command is the shared stem for names built below. For example, "AfterSalesHistory" +
		/// "Edit" gives the permission name and page "AfterSalesHistoryEdit", and
		/// "AfterSalesHistory" + "_" is the prefix passed when clearing the cache.
		/// </summary>
		private static string Command = "AfterSalesHistory";

		/// <summary>
		/// 获取对话GRID表格
		/// </summary>
		/// <param name="webId"></param>
		/// <returns></returns>
		public static FlexiGrid GetGrid(long webId)
		{
			CountryManager.GetDictionaryToEn();
			ProvinceManager.GetDictionaryTo(0);

			// Builds a paged grid bound to the "AfterSalesHistoryList" action. Each column maps a
			// field through a lambda, and Content is HTML-encoded before it is shown so stored
			// text is not rendered as markup.
			FlexiGrid grid = SimpleGrid("Shop_ApiManager", Command + "List")
				.SetUsePager(true)
				.AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<AfterSalesHistory>(m => m.ID), false, "left", 50))
				.AddGridColumn(new GridColumn("工单ID", "AfterSalesID", GridServiceFun.Creat<AfterSalesHistory>(m => m.AfterSalesID), false, "center", 100))
				.AddGridColumn(new GridColumn("用户提交", "SendFrom", GridServiceFun.Creat<AfterSalesHistory>(m => m.SendFrom.ToString()), false, "left", 100))
				.AddGridColumn(new GridColumn("类型", "AfterSalesType", GridServiceFun.Creat<AfterSalesHistory>(m => m.AfterSalesType.ToString()), false, "left", 200))
				.AddGridColumn(new GridColumn("内容", "Content", GridServiceFun.Creat<AfterSalesHistory>(m => EncodingHelper.HtmlEncode(m.Content)), false, "left", 200))
				.AddGridColumn(new GridColumn("已读", "IsRead", GridServiceFun.Creat<AfterSalesHistory>(m => m.IsRead ? "已读" : "未读"), false, "center", 60))
				.AddGridColumn(new GridColumn("添加时间", "AddTime", GridServiceFun.Creat<AfterSalesHistory>(m => TimeHelper.FormatTime(m.AddTime)), false, "center", 120))
				.AddGridColumn(new GridColumn("添加IP", "AddIp", GridServiceFun.Creat<AfterSalesHistory>(m => m.AddIp), false, "center", 100))
				;
			// The read-time and read-IP columns are appended to the same grid object after the
			// first chain, so they appear to the right of the add-IP column.
			grid.AddGridColumn(new GridColumn("阅读时间", "ReadTime", GridServiceFun.Creat<AfterSalesHistory>(m => TimeHelper.FormatTime(m.ReadTime)), false, "center", 120))
				.AddGridColumn(new GridColumn("阅读IP", "ReadIp", GridServiceFun.Creat<AfterSalesHistory>(m => m.ReadIp), false, "center", 100))
				;

			// If no admin principal or user model is found, the edit, add and delete buttons are
			// all left off and the grid is read-only.
			AuthorizeIdentity<PermissionsAdmin> principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
			if (principal != null && principal.UserModel != null)
			{
				// Each button is gated by its own menu permission, so an admin may see any mix of
				// edit, add and delete. The edit window opens "AfterSalesHistoryEdit?id={id}" with
				// the row's ID filled in.
				if (AdminHelper.CheckMenus(principal.UserModel, Command + "Edit").success)
				{
					grid.AddGridColumnButton(new GridColumnButton("Shop_Manager", Enum.GridColumnButtonType.Window, "修改", "Edit_ID",
						GridServiceFun.Creat<AfterSalesHistory>(m => m.ID), "edit", Command + "Edit?id={id}", "", false, "center", 60));
				}
				if (AdminHelper.CheckMenus(principal.UserModel, Command + "Add").success)
				{
					grid.AddGridButton(new GridButton("Shop_Manager", Enum.GridButtonType.Window, "Add", "添加", Command + "Add", "add", " "));
				}
				if (AdminHelper.CheckMenus(principal.UserModel, Command + "Delete").success)
				{
					grid.AddGridButton(new GridButton("Shop_ApiManager", Enum.GridButtonType.ToServer, "Delete", "删除", Command + "Delete", "delete", " "));
				}
			}

			// Two date inputs, MinTime and MaxTime, share the label "添加时间" and act as the lower
			// and upper bounds of an add-time range search.
			grid.AddGridSearch(new GridSearch(Enum.DoNetControl.InputDate, true, "MinTime", "添加时间", "", 100, "", ""))
			.AddGridSearch(new GridSearch(Enum.DoNetControl.InputDate, true, "MaxTime", "添加时间", "", 100, "", ""))
				;
			return grid;
		}

		/// <summary>
		/// Every branch binds the Content field with a 1 to 5000 character string rule and an empty
		/// default. Only the input control differs: Video gives a file upload, Image gives an image
		/// upload, and any other type gives a text area. The validator name carries the type, such
		/// as "AfterSalesHistoryManager_GetBaseUpdate_Video".
		/// </summary>
		public static FormValidator GetFormValidator(string groupName, Enum.AfterSalesType afterSalesType)
		{
			if (afterSalesType == Enum.AfterSalesType.Video)
			{
				return SimpleFormValidator("基本设置", "AfterSalesHistoryManager_GetBaseUpdate_" + afterSalesType.ToString()).SetGroup(groupName)
				   .AddFormValidatorItem(op =>
				   {
					   op.Creat<AfterSalesHistory>("视频", m => m.Content, Enum.DoNetControl.InputFile).SetDefaultValue("")
					   .SetOnShow("请上传视频", "请上传视频", "请上传视频", null)
					   .SetInputValidator(new InputValidator(Enum.FormValidType.String, "1", "5000", "视频总地址请输入1-5000字符", true, true));
				   })
					;
			}

			if (afterSalesType == Enum.AfterSalesType.Image)
			{
				return SimpleFormValidator("基本设置", "AfterSalesHistoryManager_GetBaseUpdate_" + afterSalesType.ToString()).SetGroup(groupName)
				   .AddFormValidatorItem(op =>
				   {
					   op.Creat<AfterSalesHistory>("图片", m => m.Content, Enum.DoNetControl.InputFileImage).SetDefaultValue("")
					   .SetOnShow("请上传图片", "请上传图片", "请上传图片", null)
					   .SetInputValidator(new InputValidator(Enum.FormValidType.String, "1", "5000", "图片总地址请输入1-5000字符", true, true));
				   })
					;
			}

			return SimpleFormValidator("基本设置", "AfterSalesHistoryManager_GetBaseUpdate_" + afterSalesType.ToString()).SetGroup(groupName)
				   .AddFormValidatorItem(op =>
				   {
					   op.Creat<AfterSalesHistory>("内容", m => m.Content, Enum.DoNetControl.TextArea).SetDefaultValue("")
					   .SetOnShow("请输入内容", "请输入内容", "请输入内容", null)
					   .SetInputValidator(new InputValidator(Enum.FormValidType.String, "1", "5000", "内容请输入1-5000字符", true, true));
				   })
					;
		}

		/// <summary>
		/// 刷新缓存
		/// </summary>
		public static void RemoveCache()
		{
			// Passes the prefix "AfterSalesHistory_" to CacheHelper.RemoveStart. Both delete
			// methods call this after a successful delete so later reads do not serve removed
			// rows.
			CacheHelper.RemoveStart(Command + "_");
		}

		#region 基本

		/// <summary>
		/// 删除实体{AfterSalesHistory}的Id{ID}对应的Model
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static ResultModel DeletebyId(long id)
		{
			// The result starts as a failure tagged with Command and is then overwritten by
			// exactly one of the three branches.
			ResultModel result = new ResultModel(Command, 0L, false);

			// An ID with no record is reported as success (code 3000) without calling the delete
			// service or clearing the cache. A real delete returns 3002 on success and 3003 on
			// failure.
			if (GetModelbyId(id) == null) { result.Set(true, 3000L, "操作成功！", 0, false); }
			else if (AfterSalesHistoryServices.DeletebyId(id))
			{
				RemoveCache(); result.Set(true, 3002L, "操作成功！", null, false);
			}
			else { result.Set(false, 3003L, "操作失败！", null, false); }
			return result;
		}

		/// <summary>
		/// 删除实体{AfterSalesHistory}的List<Id{ID}>对应的Model
		/// </summary>
		/// <param name="idlist"></param>
		/// <returns></returns>
		public static ResultModel DeleteList(IList<long> idlist)
		{
			ResultModel result = new ResultModel(Command, 0L, false);

			// A null or empty list returns failure 4000 at once and never reaches the service.
			// Otherwise success is 4004 and failure is 4005, and the cache is cleared only on
			// success.
			if (idlist == null || idlist.Count == 0)
			{
				result.Set(false, 4000L, "请选择要删除的信息！", null, false); return result;
			}
			else if (AfterSalesHistoryServices.DeleteList(idlist))
			{
				RemoveCache(); result.Set(true, 4004L, "操作成功！", null, false);
			}
			else
			{
				result.Set(false, 4005L, "操作失败！", null, false);
			}
			return result;
		}

		#endregion 基本

		#region 获取基本

		/// <summary>
		/// 
		/// 获取实体{AfterSalesHistory}的Id{ID}
		/// Model
		/// </summary>
		/// <param name="ID"></param>
		/// <returns></returns>
		public static AfterSalesHistory GetModelbyId(long ID)
		{
			// Delegates to AfterSalesHistoryServices. DeletebyId relies on the null return here to
			// detect a missing record.
			return AfterSalesHistoryServices.GetModelbyId(ID);
		}

		/// <summary>
		/// 获取实体{AfterSalesHistory}整个集合(分页，排序[可选]，降序[可选],查询条件[可选])
		/// </summary>
		/// <param name="pageSize">每页记录数[0为查询全部]</param>
		/// <param name="pageIndex">当前页码</param>
		/// <param name="doCount">返回查询总数</param>
		/// <param name="linqOrder">排序，如：m => m.ID</param>
		/// <param name="isDesc">降序</param>
		/// <param name="linqWhere">查询表达式</param>
		/// <returns></returns>
		public static IList<AfterSalesHistory> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<AfterSalesHistory, object>> linqOrder = null, bool isDesc = false, Expression<Func<AfterSalesHistory, bool>> linqWhere = null)
		{
			// Unlike the single-record lookup, the list and count methods go through the generic
			// MySystemDataServiceBase rather than AfterSalesHistoryServices.
			return MySystemDataServiceBase<AfterSalesHistory>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
		}

		/// <summary>
		/// 获取实体{AfterSalesHistory}整个集合(分页，特殊排序,查询条件[可选])
		/// </summary>
		/// <param name="pageSize">每页记录数[0为查询全部]</param>
		/// <param name="pageIndex">当前页码</param>
		/// <param name="doCount">返回查询总数</param>
		/// <param name="linqOrder">特殊排序,key排序，bool是否降序</param>
		/// <param name="linqWhere">查询表达式</param>
		/// <returns></returns>
		public static IList<AfterSalesHistory> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<AfterSalesHistory, object>>, bool> linqOrder, Expression<Func<AfterSalesHistory, bool>> linqWhere = null)
		{
			// Each dictionary key is a sort expression and its bool chooses descending, which
			// allows ordering by several fields in one call.
			return MySystemDataServiceBase<AfterSalesHistory>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
		}

		/// <summary>
		/// 获取实体{AfterSalesHistory}集合(前几项，查询条件[可选])
		/// </summary>
		/// <param name="count">显示项数(0=Int32.MaxValue)</param>
		/// <param name="linqWhere">查询条件</param>
		/// <param name="linqOrder">排序，如：m => m.ID</param>
		/// <param name="isDesc">是否反序</param>
		/// <returns></returns>
		public static IList<AfterSalesHistory> GetAllList(int count = 0, Expression<Func<AfterSalesHistory, bool>> linqWhere = null, Expression<Func<AfterSalesHistory, object>> linqOrder = null, bool isDesc = false)
		{
			// The optional parameters let callers request the whole set with no filter or order by
			// passing nothing.
			return MySystemDataServiceBase<AfterSalesHistory>.GetAllList(count, linqWhere, linqOrder, isDesc);
		}

		/// <summary>
		/// 获取实体{AfterSalesHistory}集合(前几项，特殊排序，查询条件[可选])
		/// </summary>
		/// <param name="count">显示项数(0=Int32.MaxValue)</param>
		/// <param name="linqWhere">查询条件</param>
		/// <param name="linqOrder">特殊排序,key排序，bool是否降序</param>
		/// <returns></returns>
		public static IList<AfterSalesHistory> GetAllList(int count, Expression<Func<AfterSalesHistory, bool>> linqWhere, Dictionary<Expression<Func<AfterSalesHistory, object>>, bool> linqOrder)
		{
			// This is the top-N counterpart of the multi-key ordering overload above. All three
			// arguments are required so it does not clash with the optional-argument overload.
			return MySystemDataServiceBase<AfterSalesHistory>.GetAllList(count, linqWhere, linqOrder);
		}

		/// <summary>
		/// 获取实体{AfterSalesHistory}集合总数量(查询条件[可选])
		/// </summary>
		/// <param name="linqWhere">查询表达式</param>
		/// <returns></returns>
		public static long GetCount(Expression<Func<AfterSalesHistory, bool>> linqWhere = null)
		{
			// A null linqWhere is passed through as is, to count without a filter.
			return MySystemDataServiceBase<AfterSalesHistory>.GetCount(linqWhere);
		}

		#endregion 获取基本
	}
}
