/*
 * A POST endpoint, guarded by ApiAdminValidate, that searches members by keyText. It returns up to
 * 20 members whose ID equals the text or whose user name or email contains it, each as an ID and a
 * title that joins ID, user name and email.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using System.Linq;
using System.Web.Http;

namespace Lanravia
{
    /// <summary>
    /// 用户选择控件：按 ID、用户名或邮箱查找会员
    /// </summary>
    public class UserSelectOneAjaxController : ApiController
    {
        [HttpPost]
        [ApiAdminValidate("")]
        public ResultModel Search(long webId)
        {
            var keyText = (PostHelper.Get("keyText", "") ?? "").Trim();
            // Text that is not a number leaves id at 0.
            long.TryParse(keyText, out var id);
            var list = MySystemDataServiceBase<MemberUsers>.GetAllList(20,
                m => m.ID == id || (keyText != "" && ((m.UserName ?? "").Contains(keyText) || (m.Email ?? "").Contains(keyText))), m => m.ID, false);
            var result = new ResultModel("UserSelectOneAjax");
            result.Set(true, 0, "", list.Select(m => new { m.ID, title = m.ID + " " + m.UserName + " " + m.Email }).ToList());
            return result;
        }
    }
}
