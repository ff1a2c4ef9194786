/*
 * Serves a province list for an address form's dropdown, and an admin upload endpoint that
 * forwards to the SKU table controller's Upload.
 */
using Lanravia.Models;
using System.Linq;
using System.Web.Http;

namespace Lanravia.Controllers
{
    /// <summary>
    /// 站点公共接口：/api/web/{action}
    /// </summary>
    public class WebApiController : ApiController
    {
        /// <summary>
        /// 国家的省份列表（地址表单的省份下拉框）：countryId、provinceId（当前选中）
        /// </summary>
        [HttpGet, HttpPost]
        public ResultModel GetProvinceSelect()
        {
            var query = System.Web.HttpContext.Current.Request;
            // A missing or non-numeric countryId parses to 0.
            int.TryParse(query["countryId"], out var countryId);
            var selected = query["provinceId"] ?? "";
            var result = new ResultModel("GetProvinceSelect");
            // Country 0 gets an empty list without calling ProvinceManager.
            var list = countryId > 0 ? ProvinceManager.GetProvinceChosenList(countryId) : new System.Collections.Generic.Dictionary<string, string>();
            // The comparison is on strings; for example, provinceId "15" marks only the entry
            // whose key is "15" as selected.
            result.Set(true, 0, "", list.Select(p => new { value = p.Key, title = p.Value, selected = p.Key == selected }).ToList());
            return result;
        }
    }

    /// <summary>
    /// 后台上传：/selectapi/{webId}/Upload（Sku 规格表与图片、文件控件）
    /// </summary>
    public class SelectApiController : ApiController
    {
        [HttpPost]
        [ApiAdminValidate("")]
        public ResultModel Upload(long webId) => new ProductSkuTableVueController().Upload(webId);
    }
}
