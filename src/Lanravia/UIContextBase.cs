/*
 * Builds back-office screens on the server. FlexiGrid collects columns, buttons and searches
 * through chained Add calls, renders a table skeleton whose data- attributes tell the client
 * script where to load rows, and separately shapes one page of rows for the list endpoint.
 * FormValidator collects field definitions, checks a model against them in order, and renders an
 * edit form or read-only view filled from the model. Both renderers return the HTML together with
 * an empty script list. The Sku section declares the service contract and the data shapes for a
 * product's specification table.
 */
using Lanravia.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Net;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 后台界面：列表（FlexiGrid）、表单验证器（FormValidator）、Sku 规格表
    /// </summary>
    public class UIContextBase
    {
        /// <summary>
        /// 创建列表，数据来自接口 /api/{webId}/{controller}/{action}
        /// </summary>
        public static FlexiGrid SimpleGrid(string controller, string action) => new FlexiGrid(controller, action);

        /// <summary>
        /// 创建表单验证器
        /// </summary>
        public static FormValidator SimpleFormValidator(string title, string key) => new FormValidator(title, key);

        /// <summary>
        /// Attr and Html encode identically and turn null into an empty string. Attr is used for
        /// attribute values and Html for element text.
        /// </summary>
        static string Attr(string s) => WebUtility.HtmlEncode(s ?? "");
        static string Html(string s) => WebUtility.HtmlEncode(s ?? "");

        #region 列表

        /// <summary>
        /// 列表：ToHtml 输出列表框架（列、搜索、按钮），由后台脚本从列表接口读取数据；ToResultJson 输出分页数据
        /// </summary>
        public class FlexiGrid
        {
            public FlexiGrid(string controller, string action) { Controller = controller; Action = action; }
            public string Controller { get; }
            public string Action { get; }
            /// <summary>
            /// UsePager only sets data-pager. Paging the data is left to the caller, who passes
            /// page and total to ToResultJson.
            /// </summary>
            public bool UsePager { get; private set; }
            public List<GridColumn> Columns { get; } = new List<GridColumn>();
            public List<GridColumnButton> ColumnButtons { get; } = new List<GridColumnButton>();
            public List<GridButton> Buttons { get; } = new List<GridButton>();
            public List<GridSearch> Searches { get; } = new List<GridSearch>();

            /// <summary>
            /// The Set and Add methods return the same grid so that definitions can be chained. The
            /// order of Add calls is the order of the header cells.
            /// </summary>
            public FlexiGrid SetUsePager(bool usePager) { UsePager = usePager; return this; }
            public FlexiGrid AddGridColumn(GridColumn column) { Columns.Add(column); return this; }
            public FlexiGrid AddGridColumnButton(GridColumnButton button) { ColumnButtons.Add(button); return this; }
            public FlexiGrid AddGridButton(GridButton button) { Buttons.Add(button); return this; }
            public FlexiGrid AddGridSearch(GridSearch search) { Searches.Add(search); return this; }

            /// <summary>
            /// 列表数据：每行 id 与各列（含列按钮）经 GridServiceFun 计算后的值
            /// </summary>
            public object ToResultJson<T>(int page, long total, IList<T> list)
            {
                var rows = new List<object>();
                foreach (var item in list ?? new List<T>())
                {
                    var cell = new Dictionary<string, object>();
                    // Each column, then each column button, contributes a cell under its name. A
                    // button whose name equals a column's overwrites that cell, and a missing fun
                    // gives null.
                    foreach (var c in Columns) cell[c.name] = c.fun?.Invoke(item);
                    foreach (var b in ColumnButtons) cell[b.name] = b.fun?.Invoke(item);
                    // The row id is read by reflection from a public ID property on the declared
                    // type T, so if T has no such property the id is null.
                    rows.Add(new { id = typeof(T).GetProperty("ID")?.GetValue(item), cell });
                }
                // For example, page 2, total 35 and three items give an object with page 2, total
                // 35 and three rows. A null list gives empty rows.
                return new { page, total, rows };
            }

            /// <summary>
            /// 列表框架 HTML
            /// </summary>
            public KeyValuePair<MyDictionary<string, ScriptType>, string> ToHtml()
            {
                var sb = new StringBuilder();
                // The root div passes controller, action and the pager flag to the client script,
                // which fills the empty tbody and pager div written at the end.
                sb.AppendFormat("<div class=\"lr-grid\" data-controller=\"{0}\" data-action=\"{1}\" data-pager=\"{2}\">", Attr(Controller), Attr(Action), UsePager ? "true" : "false");
                if (Searches.Count > 0)
                {
                    sb.Append("<form class=\"lr-grid-search\">");
                    foreach (var s in Searches)
                        sb.Append(FormValidatorItem.Input(s.control, s.name, s.title, "", s.param, "", false));
                    sb.Append("<button type=\"submit\">搜索</button></form>");
                }
                sb.Append("<div class=\"lr-grid-buttons\">");
                foreach (var b in Buttons)
                    sb.AppendFormat("<button type=\"button\" class=\"lr-btn {0}\" data-type=\"{1}\" data-controller=\"{2}\" data-url=\"{3}\">{4}</button>",
                        Attr(b.icon), (int)b.type, Attr(b.controller), Attr(b.url), Html(b.title));
                sb.Append("</div><table class=\"lr-grid-table\"><thead><tr><th><input type=\"checkbox\" class=\"lr-check-all\" /></th>");
                foreach (var c in Columns)
                    sb.AppendFormat("<th data-name=\"{0}\" data-align=\"{1}\" data-switch=\"{2}\" style=\"width:{3}px\">{4}</th>",
                        Attr(c.name), Attr(c.align), c is GridColumnSwitch sw ? Attr(sw.controller + "|" + sw.url) : "", c.width, Html(c.title));
                foreach (var b in ColumnButtons)
                    sb.AppendFormat("<th data-button=\"{0}\" data-type=\"{1}\" data-controller=\"{2}\" data-url=\"{3}\" data-title=\"{4}\" class=\"{5}\"></th>",
                        Attr(b.name), (int)b.type, Attr(b.controller), Attr(b.url), Attr(b.title), Attr(b.icon));
                sb.Append("</tr></thead><tbody></tbody></table><div class=\"lr-grid-pager\"></div></div>");
                return new KeyValuePair<MyDictionary<string, ScriptType>, string>(new MyDictionary<string, ScriptType>(), sb.ToString());
            }
        }

        #endregion

        #region 表单

        /// <summary>
        /// 表单验证器：字段定义、提交目标、校验与输出
        /// </summary>
        public class FormValidator
        {
            public FormValidator(string title, string key) { Title = title; Key = key; }
            public string Title { get; }
            public string Key { get; }
            /// <summary>
            /// Group starts empty, which fails the word-character check in Render, so no groupName
            /// function is emitted until SetGroup supplies a name.
            /// </summary>
            public string Group { get; private set; } = "";
            public string PostController { get; private set; } = "";
            public string PostAction { get; private set; } = "";

            /// <summary>
            /// 字段
            /// </summary>
            public List<FormValidatorItem> formValidatorArray = new List<FormValidatorItem>();

            public FormValidator SetGroup(string group) { Group = group; return this; }

            public FormValidator AddFormValidatorItem(Action<FormValidatorItem> option) => AddFormValidatorItem(12, option);

            /// <summary>
            /// 添加字段（width 为栅格宽度，12 为整行）
            /// </summary>
            public FormValidator AddFormValidatorItem(int width, Action<FormValidatorItem> option)
            {
                var item = new FormValidatorItem { width = width };
                // The callback fills in the item before it is added, so fields are rendered and
                // checked in insertion order. A width set inside the callback overrides the
                // argument.
                option(item);
                formValidatorArray.Add(item);
                return this;
            }

            public FormValidatorItem[] GetFormValidatorItemArray() => formValidatorArray.ToArray();

            /// <summary>
            /// 设置提交目标（/api/{webId}/{controller}/{action}）
            /// </summary>
            public FormValidator SetPostFormValidator(string controller, string action)
            {
                // MemberwiseClone makes a shallow copy. The copy gets its own post target but
                // shares formValidatorArray with the original, so a field added to either one
                // afterwards appears in both.
                var f = (FormValidator)MemberwiseClone();
                f.PostController = controller; f.PostAction = action;
                return f;
            }

            public FormValidator SetPostFormValidator(string controller, string action, string callback, string backUrl, string target, bool isReset, string submitText, string resetText, bool showSubmit, bool showReset)
                => SetPostFormValidator(controller, action);

            /// <summary>
            /// Checks every enabled field, including fields that are not displayed.
            /// </summary>
            public ResultModel Check(object model) => Check(model, true);

            /// <summary>
            /// 按字段规则校验，第一个不符合的字段返回其自己的提示
            /// </summary>
            /// <param name="checkHidden">是否也校验不显示的字段</param>
            public ResultModel Check(object model, bool checkHidden)
            {
                var result = new ResultModel(Key);
                foreach (var item in formValidatorArray)
                {
                    // 禁用的字段不提交，不校验
                    if (item.disable || (!checkHidden && !item.display)) continue;
                    // A non-null result from item.Check is taken as the message for that field.
                    var error = item.Check(model);
                    if (error != null)
                    {
                        // Stops at the first failing field: success false, code 1, and the field
                        // name as content so the caller can locate the field. When every field
                        // passes, the result is success with code 0.
                        result.Set(false, 1, error, item.name);
                        return result;
                    }
                }
                result.Set(true, 0, "验证成功！");
                return result;
            }

            /// <summary>
            /// 编辑表单 HTML（字段带模型的值）
            /// </summary>
            public KeyValuePair<MyDictionary<string, ScriptType>, string> ToSetHtml(object model) => Render(model, false);

            /// <summary>
            /// 只读查看 HTML
            /// </summary>
            public KeyValuePair<MyDictionary<string, ScriptType>, string> ToViewHtml(object model) => Render(model, true);

            KeyValuePair<MyDictionary<string, ScriptType>, string> Render(object model, bool view)
            {
                var sb = new StringBuilder();
                sb.AppendFormat("<form class=\"lr-form\" data-group=\"{3}\" data-controller=\"{0}\" data-action=\"{1}\"><fieldset><legend>{2}</legend>",
                    Attr(PostController), Attr(PostAction), Html(Title), Attr(Group));
                // A public ID property on the model becomes a hidden id input. A null model, or
                // one without ID, renders a form that posts no id.
                var id = model?.GetType().GetProperty("ID")?.GetValue(model);
                if (id != null) sb.AppendFormat("<input type=\"hidden\" name=\"id\" value=\"{0}\" />", Attr(id.ToString()));
                foreach (var item in formValidatorArray)
                {
                    var value = item.ValueText(model);
                    // When ValueText gives an empty string, the field's default value is shown
                    // instead. An empty model value therefore cannot appear over a configured
                    // default.
                    if (value == "" && !string.IsNullOrEmpty(item.defaultvalue)) value = item.defaultvalue;
                    if (view)
                        sb.AppendFormat("<div class=\"lr-field\"><label>{0}</label><span class=\"lr-view\">{1}</span></div>", Html(item.title), Html(item.ShowText(value)));
                    else
                        sb.AppendFormat("<div class=\"lr-field\" id=\"{0}_liparent\"{1}><label for=\"{0}\">{2}</label>{3}<em class=\"lr-tip\">{4}</em></div>",
                            Attr(item.name), item.display ? "" : " style=\"display:none\"", Html(item.title),
                            FormValidatorItem.Input(item.control, item.name, item.onShow, value, item.GetParam(), item.paramText, item.disable || item.readOnly), Html(item.onShowTip));
                }
                if (!view) sb.Append("<div class=\"lr-field\"><button type=\"submit\">提交</button></div>");
                sb.Append("</fieldset></form>");
                // groupName{组}()：该表单当前的字段值
                if (!view && System.Text.RegularExpressions.Regex.IsMatch(Group, "^\\w+$"))
                    sb.AppendFormat("<script>function groupName{0}(){{return lrFormData($('form.lr-form[data-group=\"{0}\"]'));}}</script>", Group);
                return new KeyValuePair<MyDictionary<string, ScriptType>, string>(new MyDictionary<string, ScriptType>(), sb.ToString());
            }
        }

        #endregion

        #region Sku 规格表

        /// <summary>
        /// Sku 规格表（商品的 SpecData）的服务端：上传、规格、配置、取值与校验
        /// </summary>
        public abstract class ISkuTableVueHelper
        {
            /// <summary>
            /// 规格值的最大长度
            /// </summary>
            public int SpecLength { get; protected set; } = 50;
            /// <summary>
            /// Subclasses supply the upload endpoint as a URL and field-name pair, handle an upload
            /// for a webId, list the specifications, describe the table through SkuTableConfig,
            /// parse a stored value into rows with GetValue, and decide with Verify whether those
            /// rows are accepted.
            /// </summary>
            public abstract (string url, string name) UploadUrl();
            public abstract ResultModel Upload(long webId);
            public abstract Dictionary<string, string> CreatSpecList();
            public abstract IList<SpecDataVueModel> GetSpecData(List<SkuTableVueModel> values = null);
            public abstract SkuTableVueConfig SkuTableConfig { get; protected set; }
            public abstract List<SkuTableVueModel> GetValue(string value);
            public abstract bool Verify(List<SkuTableVueModel> data);
        }

        /// <summary>
        /// 规格及其可选值
        /// </summary>
        public class SpecDataVueModel
        {
            public string Key { get; set; }
            public string Title { get; set; }
            public List<SpecDataVueItemModel> Values { get; set; }

            public class SpecDataVueItemModel
            {
                public string Value { get; set; }
                public bool Checked { get; set; }
            }
        }

        /// <summary>
        /// 规格表的表头与表体配置
        /// </summary>
        public class SkuTableVueConfig
        {
            public List<SkuTableThead> Thead { get; set; }
            public List<SkuTableTbody> Tbody { get; set; }

            /// <summary>
            /// A SkuTableTbody holds a list of these rules, so one cell can require several at
            /// once, e.g. NotEmpty and Number, alongside a single cell type.
            /// </summary>
            public enum SkuTableTbodyVerify { NotEmpty, DataRepeat, Number }
            public enum SkuTableTbodyType { Upload, Text, Currency, Number, SwitchOption }

            public class SkuTableThead
            {
                public string field;
                public string title;
                public bool required;
            }

            public class SkuTableThead<T> : SkuTableThead
            {
                /// <summary>
                /// The field name comes from a property expression through PropertyHelper.GetName,
                /// rather than from a hand-written string.
                /// </summary>
                public SkuTableThead(Expression<Func<T, object>> field, string title, bool required)
                {
                    this.field = PropertyHelper.GetName(field); this.title = title; this.required = required;
                }
            }

            public class SkuTableTbody
            {
                public string field;
                public object defaultValue;
                public List<SkuTableTbodyVerify> verify;
                public ImageCropOption crop;
                public string tip;
                public int maxlength;
                public SkuTableTbodyType type;
            }

            public class SkuTableTbody<T> : SkuTableTbody
            {
                public SkuTableTbody(Expression<Func<T, object>> field, List<SkuTableTbodyVerify> verify, ImageCropOption crop, string tip, int maxlength, SkuTableTbodyType type)
                {
                    // This constructor leaves defaultValue unset. The other two overloads chain to
                    // it and then set a string or a bool default.
                    this.field = PropertyHelper.GetName(field); this.verify = verify; this.crop = crop; this.tip = tip; this.maxlength = maxlength; this.type = type;
                }
                public SkuTableTbody(Expression<Func<T, object>> field, string defaultValue, List<SkuTableTbodyVerify> verify, string tip, int maxlength, SkuTableTbodyType type)
                    : this(field, verify, null, tip, maxlength, type) { this.defaultValue = defaultValue; }
                public SkuTableTbody(Expression<Func<T, object>> field, bool defaultValue, List<SkuTableTbodyVerify> verify, string tip, SkuTableTbodyType type)
                    : this(field, verify, null, tip, 0, type) { this.defaultValue = defaultValue; }
            }
        }

        #endregion
    }
}
