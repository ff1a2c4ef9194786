/*
 * Carries a command's outcome back to the caller: command, status code, success flag, content,
 * message and language. The constructors chain, and each Set overload that fills in a message goes
 * through the five-argument overload, which also clears messageParams. showMessage then renders
 * the message by substituting messageParams. ResultModel<T> adds a typed view over the same
 * content value.
 */
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 统一返回结果
    /// </summary>
    public class ResultModel
    {
        public ResultModel(string command) { this.command = command; }
        public ResultModel(string command, long code) : this(command) { this.code = code; }
        public ResultModel(string command, long code, bool success) : this(command, code) { this.success = success; }

        /// <summary>
        /// 命令
        /// </summary>
        public string command { get; set; }
        /// <summary>
        /// 状态码
        /// </summary>
        public long code { get; set; }
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public object content { get; set; }
        /// <summary>
        /// 消息（可含 {参数} 占位）
        /// </summary>
        public string message { get; set; }
        /// <summary>
        /// 消息参数
        /// </summary>
        public MyDictionary<string, object> messageParams { get; set; }
        /// <summary>
        /// 内容为跳转地址
        /// </summary>
        public bool isUrl { get; set; }
        /// <summary>
        /// 语言
        /// </summary>
        public int lang { get; set; }

        /// <summary>
        /// 显示的消息（参数已替换）
        /// </summary>
        public string showMessage
        {
            // Each parameter key is replaced literally, so a key has to include its braces. With
            // message "Hello {name}" and key "{name}" mapped to "Li" the result is "Hello Li",
            // while the key "name" would give "Hello {Li}". A null message gives "", and a null
            // parameter value becomes "" through the + "" concatenation.
            get
            {
                var msg = message ?? string.Empty;
                if (messageParams != null)
                    foreach (var p in messageParams) msg = msg.Replace(p.Key, p.Value + "");
                return msg;
            }
        }

        public void Set(string command) { this.command = command; }
        public void Set(bool success, long code, string message) => Set(success, code, message, null, false);
        public void Set(bool success, long code, string message, object content) => Set(success, code, message, content, false);
        public void Set(bool success, long code, string message, object content, bool isUrl)
        {
            // Clearing messageParams here keeps parameters from an earlier message from being
            // substituted into a new one.
            this.success = success; this.code = code; this.message = message; this.messageParams = null;
            this.content = content; this.isUrl = isUrl;
        }
        public void Set(bool success, long code, KeyValuePair<string, MyDictionary<string, object>> message, object content)
        {
            Set(success, code, message.Key, content, false);
            // Parameters are assigned after the core Set, because that call clears them.
            messageParams = message.Value;
        }
        /// <summary>
        /// 设置语言
        /// </summary>
        public ResultModel Set(int lang) { this.lang = lang; return this; }
        /// <summary>
        /// 以当前提交的语言返回
        /// </summary>
        public ResultModel SetCurrentPostLang() => this;
    }

    /// <summary>
    /// 带类型内容的返回结果
    /// </summary>
    public class ResultModel<T> : ResultModel
    {
        public ResultModel(string command, long code, bool success) : base(command, code, success) { }
        /// <summary>
        /// Reading returns default(T) when the stored content is null or of another type, e.g. a
        /// ResultModel&lt;int&gt; holding a string reads as 0. Writes go to the base property, so
        /// both views share one value.
        /// </summary>
        public new T content { get => base.content is T t ? t : default(T); set => base.content = value; }
        public void Set(bool success, long code, string message, T content) => base.Set(success, code, message, content);
    }
}
