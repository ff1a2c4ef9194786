using Lanravia.Enum;
using System;
using System.IO;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 上传：文件保存到站点的 upload 目录，返回其地址
    /// </summary>
    public static class UploadHelper
    {
        /// <summary>
        /// 上传目录（站点根下的 upload）
        /// </summary>
        public static string UploadRoot => System.Web.Hosting.HostingEnvironment.MapPath("~/upload") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upload");

        public static ResultModel JqueryUploaderUpload(HttpPostedFile file, UploadType type, bool isUser)
        {
            var result = new ResultModel("Upload");
            if (file == null || file.ContentLength == 0)
            {
                result.Set(false, 1000, "请选择要上传的文件！");
                return result;
            }
            var folder = TimeHelper.Now.ToString("yyyyMM");
            var name = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName).ToLowerInvariant();
            Directory.CreateDirectory(Path.Combine(UploadRoot, folder));
            file.SaveAs(Path.Combine(UploadRoot, folder, name));
            result.Set(true, 1002, "上传成功！", "/upload/" + folder + "/" + name);
            return result;
        }
    }
}
