/*
 * Checks a posted file's extension against the list for its UploadType. It then saves the file
 * under a year-month folder with a random name and returns its site path in a ResultModel. The
 * codes are 1000 for no file, 1001 for a rejected type and 1002 for success.
 */
using Lanravia.Enum;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        /// <summary>
        /// 各上传类型允许的扩展名（图片与常用文档，不含可在服务器执行的脚本）
        /// </summary>
        static readonly Dictionary<UploadType, string[]> AllowExtensions = new Dictionary<UploadType, string[]>
        {
            { UploadType.File, new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".pdf", ".txt", ".csv", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".zip", ".rar", ".7z", ".mp3", ".mp4" } },
        };

        public static ResultModel JqueryUploaderUpload(HttpPostedFile file, UploadType type, bool isUser)
        {
            var result = new ResultModel("Upload");
            if (file == null || file.ContentLength == 0)
            {
                result.Set(false, 1000, "请选择要上传的文件！");
                return result;
            }
            // The extension is lowercased so ".JPG" matches ".jpg". A file with no extension gives
            // "", which is in no list.
            var extension = Path.GetExtension(file.FileName).ToLowerInvariant();
            // A type with no dictionary entry is rejected as well.
            if (!AllowExtensions.TryGetValue(type, out var allow) || !allow.Contains(extension))
            {
                result.Set(false, 1001, "不允许上传该类型的文件！");
                return result;
            }
            var folder = TimeHelper.Now.ToString("yyyyMM");
            // The GUID in "N" form is 32 hex digits with no hyphens. The client's file name is
            // never used on disk.
            var name = Guid.NewGuid().ToString("N") + extension;
            // This does nothing if the folder exists, and it must run before SaveAs.
            Directory.CreateDirectory(Path.Combine(UploadRoot, folder));
            file.SaveAs(Path.Combine(UploadRoot, folder, name));
            // The returned path mirrors the folder and name used on disk, with forward slashes.
            result.Set(true, 1002, "上传成功！", "/upload/" + folder + "/" + name);
            return result;
        }
    }
}
