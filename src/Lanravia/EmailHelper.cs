/*
 * Sends HTML mail built from templates read from a JSON file under App_Data; the list is read once
 * and then served from CacheHelper. Send finds a template by ID, substitutes the caller's values
 * into title and body, then sends with an SmtpClient set from the system.net/mailSettings/smtp
 * section. Every failure, including a missing template file, a bad address or an SMTP error, is
 * traced and reported as false, so callers see only a boolean. EmailOption holds the template IDs
 * 1 to 4 used for order events.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;

namespace Lanravia
{
    /// <summary>
    /// 邮件模板
    /// </summary>
    public class EmailTemplate
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
    }

    /// <summary>
    /// 邮件模板编号
    /// </summary>
    public class EmailOption
    {
        /// <summary>
        /// 订单创建
        /// </summary>
        public long CreatTemplateID { get; set; } = 1;
        /// <summary>
        /// 订单发货
        /// </summary>
        public long ShipTemplateID { get; set; } = 2;
        /// <summary>
        /// 支付成功
        /// </summary>
        public long PayTemplateID { get; set; } = 3;
        /// <summary>
        /// 退款成功
        /// </summary>
        public long RefundTemplateID { get; set; } = 4;
    }

    /// <summary>
    /// 邮件：按模板（App_Data/EmailTemplates.json）填入参数，经 Web.config 配置的 SmtpClient 发送
    /// </summary>
    public static class EmailHelper
    {
        /// <summary>
        /// One shared instance: changing an ID here changes it for every caller in the process.
        /// </summary>
        public static EmailOption Option { get; } = new EmailOption();

        /// <summary>
        /// 站点根目录下的相对路径转为绝对路径
        /// </summary>
        static string MapPath(string path)
        {
            // Rooted paths pass through unchanged; a relative path such as
            // "App_Data/EmailTemplates.json" is joined to the application base directory.
            return Path.IsPathRooted(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        static IList<EmailTemplate> Templates()
        {
            // While the cache holds the list, edits to the JSON file aren't read. A missing or
            // malformed file throws here, and Send's catch turns that into false.
            var list = CacheHelper.Get("EmailTemplate_Cache_") as IList<EmailTemplate>;
            if (list == null)
            {
                list = JsonConvert.DeserializeObject<List<EmailTemplate>>(File.ReadAllText(MapPath("App_Data/EmailTemplates.json")));
                CacheHelper.Set("EmailTemplate_Cache_", list);
            }
            return list;
        }

        /// <summary>
        /// 发送模板邮件，values 的键（如 {OrderID}）在标题与正文中替换为其值
        /// </summary>
        public static bool Send(long templateId, string email, Dictionary<string, string> values)
        {
            try
            {
                var template = Templates().FirstOrDefault(t => t.ID == templateId);
                if (template == null || string.IsNullOrWhiteSpace(email)) return false;
                string title = template.Title, body = template.Body;
                // Keys are replaced one after another, so a value that contains a later key is
                // replaced too. Titles take the raw value because the subject is plain text; the
                // body is HTML, so values are encoded there. For example, key "{OrderID}" with
                // value "A&B" gives the title "A&B" and "A&amp;B" in the body. A null dictionary
                // means no substitution.
                foreach (var v in values ?? new Dictionary<string, string>())
                {
                    title = title.Replace(v.Key, v.Value);
                    body = body.Replace(v.Key, EncodingHelper.HtmlEncode(v.Value));
                }
                // 按配置 system.net/mailSettings/smtp 发送（Mono 的 SmtpClient 不读该配置，这里显式设置）
                var smtp = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
                using (var client = new SmtpClient())
                using (var message = new MailMessage { Subject = title, Body = body, IsBodyHtml = true })
                {
                    if (smtp != null)
                    {
                        client.DeliveryMethod = smtp.DeliveryMethod;
                        // Host, port and SSL are copied only when a host is configured; otherwise
                        // the SmtpClient keeps its own defaults.
                        if (!string.IsNullOrEmpty(smtp.Network?.Host)) { client.Host = smtp.Network.Host; client.Port = smtp.Network.Port; client.EnableSsl = smtp.Network.EnableSsl; }
                        if (!string.IsNullOrEmpty(smtp.Network?.UserName)) client.Credentials = new NetworkCredential(smtp.Network.UserName, smtp.Network.Password);
                        if (smtp.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                        {
                            // A relative pickup folder is resolved against the base directory and
                            // created first, so writing the message file doesn't fail on a missing
                            // folder.
                            client.PickupDirectoryLocation = MapPath(smtp.SpecifiedPickupDirectory.PickupDirectoryLocation);
                            Directory.CreateDirectory(client.PickupDirectoryLocation);
                        }
                    }
                    // Falls back to a local sender address when the section or its From is
                    // missing.
                    message.From = new MailAddress(string.IsNullOrEmpty(smtp?.From) ? "shop@localhost" : smtp.From);
                    // An address that can't be parsed throws here and ends in the catch as false.
                    message.To.Add(email);
                    client.Send(message);
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                return false;
            }
        }
    }
}
