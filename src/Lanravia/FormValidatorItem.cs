/*
 * Describes one form field through chained setters (each returns this), then reads that field's
 * value from a model by reflection on the property named by name. It validates the value and
 * renders HTML input for it. Param holds either option data or a string naming a static method in
 * this assembly: GetParam turns the string into the method's result, and Options turns three
 * shapes into (value, title, disabled) tuples that ShowText and Input both read. Check tests the
 * required message, the InputValidator and the RegexValidator in that order and returns the first
 * failure. The other classes are data holders for grid columns, buttons, searches, SKU rows and
 * option models.
 */
using Lanravia.Enum;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 表单字段：控件、默认值、提示、参数与校验规则
    /// </summary>
    public class FormValidatorItem
    {
        public string title = "";
        public string name = "";
        /// <summary>
        /// Aliases share the numeric value of their category, so a switch on any alias lands in
        /// that category's case.
        /// </summary>
        public DoNetControl control;
        public string defaultvalue = "";
        /// <summary>
        /// 提示（开关控件为“开|关”两个文字）
        /// </summary>
        public string onShow = "";
        public string onShowTip = "";
        /// <summary>
        /// 必填时的提示，为空表示可不填
        /// </summary>
        public string requiredMessage = "";
        /// <summary>
        /// Read through GetParam for options, or through paramText for raw settings; a string that
        /// matches the method-call pattern gives an empty paramText, so one string can't serve
        /// both.
        /// </summary>
        public object param;
        public InputValidator inputValidator;
        public RegexValidator regexValidator;
        public bool disable;
        public bool readOnly;
        public bool display = true;
        public int width = 12;

        /// <summary>
        /// The name must equal a public property name on the model, or ValueText and Check find no
        /// value and treat the field as empty.
        /// </summary>
        public FormValidatorItem Creat(string title, string name, DoNetControl control)
        {
            this.title = title; this.name = name; this.control = control;
            return this;
        }

        /// <summary>
        /// The field name is taken from the property expression through PropertyHelper, and the
        /// control defaults to Text.
        /// </summary>
        public FormValidatorItem Creat<T>(string title, Expression<Func<T, object>> property) => Creat(title, PropertyHelper.GetName(property), DoNetControl.Text);

        public FormValidatorItem Creat<T>(string title, Expression<Func<T, object>> property, DoNetControl control) => Creat(title, PropertyHelper.GetName(property), control);

        /// <summary>
        /// Null is stored as an empty string, so later code can read defaultvalue without a null
        /// check.
        /// </summary>
        public FormValidatorItem SetDefaultValue(string value) { defaultvalue = value ?? ""; return this; }

        public FormValidatorItem SetOnShow(string show, string tip) => SetOnShow(show, tip, "");

        /// <param name="show">提示（开关为“开|关”）</param>
        /// <param name="tip">说明</param>
        /// <param name="required">必填时的提示，为空可不填</param>
        public FormValidatorItem SetOnShow(string show, string tip, string required, object option = null)
        {
            onShow = show ?? ""; onShowTip = tip ?? ""; requiredMessage = required ?? "";
            return this;
        }

        /// <summary>
        /// Replaces any earlier validator, because a field holds one InputValidator.
        /// </summary>
        public FormValidatorItem SetInputValidator(InputValidator validator) { inputValidator = validator; return this; }

        /// <summary>
        /// 字符长度范围
        /// </summary>
        public FormValidatorItem SetInputValidator(int min, string max, string error) => SetInputValidator(new InputValidator(FormValidType.String, min.ToString(), max, error));

        public FormValidatorItem SetRegexValidator(RegexValidator validator) { regexValidator = validator; return this; }

        /// <summary>
        /// 参数：选项（字典、列表）、静态方法调用字符串（如 Lanravia.BLL.ProductManager.GetChannelChosenDisable(1,2)）、或控件设置（JSON）
        /// </summary>
        public FormValidatorItem SetParam(object param) { this.param = param; return this; }

        public FormValidatorItem SetDisable(bool disable) { this.disable = disable; return this; }
        public FormValidatorItem SetReadOnly(bool readOnly) { this.readOnly = readOnly; return this; }
        public FormValidatorItem SetDisplay(bool display) { this.display = display; return this; }

        /// <summary>
        /// 原样的参数文字（方法调用以外的字符串，如图片裁切设置）
        /// </summary>
        public string paramText => param is string s && MethodCall.Match(s).Success ? "" : param as string ?? "";

        /// <summary>
        /// Splits "Lanravia.BLL.ProductManager.GetChannelChosenDisable(1,2)" into type
        /// "Lanravia.BLL.ProductManager", method "GetChannelChosenDisable" and argument text "1,2";
        /// the greedy first group backtracks, so the last dot before the parenthesis separates type
        /// from method.
        /// </summary>
        static readonly Regex MethodCall = new Regex(@"^\s*([\w\.]+)\.(\w+)\((.*)\)\s*$");

        /// <summary>
        /// 取选项：字符串为静态方法调用时执行该方法
        /// </summary>
        public object GetParam()
        {
            // Dictionaries, lists and null are returned as they are; only strings are treated as
            // possible calls.
            if (!(param is string s)) return param;
            var m = MethodCall.Match(s);
            // A string that isn't a call, such as crop settings, gives no options here; it is read
            // through paramText instead.
            if (!m.Success) return null;
            // Only this assembly is searched; an unknown type name leaves type null, and GetParam
            // then returns null.
            var type = typeof(FormValidatorItem).Assembly.GetType(m.Groups[1].Value);
            // Arguments are split on commas, trimmed and stripped of surrounding quotes, so an
            // argument can't contain a comma. "Foo.Bar()" and "Foo.Bar( )" both give zero
            // arguments.
            var args = m.Groups[3].Value.Trim().Length == 0 ? new string[0] : m.Groups[3].Value.Split(',').Select(a => a.Trim().Trim('"')).ToArray();
            // Picks the first public static method with the same name and the same parameter
            // count; overloads with equal counts aren't told apart by type.
            var method = type?.GetMethods().FirstOrDefault(x => x.IsStatic && x.Name == m.Groups[2].Value && x.GetParameters().Length == args.Length);
            if (method == null) return null;
            // Each text argument is converted to its parameter type with invariant culture, so "1"
            // becomes 1 for a long parameter; text that can't convert throws out of GetParam.
            var values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            // The target is null because only static methods are chosen.
            return method.Invoke(null, values);
        }

        /// <summary>
        /// 选项列表（值, 文字, 是否禁用）
        /// </summary>
        public static List<(string value, string title, bool disabled)> Options(object param)
        {
            // Each time a list is built from the param, that list is walked again in full.
            var list = new List<(string, string, bool)>();
            // The first matching shape wins. Chosen items keep their Disabled flag, CheckTableList
            // items use ID as the value and are never disabled, and dictionary keys and values are
            // turned into strings. Null, plain strings and any other type give an empty list.
            if (param is IEnumerable<ChosenDisableModel> chosen) list.AddRange(chosen.Select(c => (c.Value, c.Title, c.Disabled)));
            else if (param is IEnumerable<CheckTableList> checks) list.AddRange(checks.Select(c => (c.ID, c.Title, false)));
            else if (param is IDictionary dic)
                foreach (DictionaryEntry e in dic) list.Add((Convert.ToString(e.Key), Convert.ToString(e.Value), false));
            return list;
        }

        /// <summary>
        /// 模型中该字段的值（文本）
        /// </summary>
        public string ValueText(object model) => Text(model?.GetType().GetProperty(name)?.GetValue(model));

        /// <summary>
        /// Formats a model value so the same text drives rendering, option lookup and validation.
        /// </summary>
        static string Text(object v)
        {
            switch (v)
            {
                case null: return "";
                // DateTime.MinValue shows as empty, so an unset date renders blank instead of year
                // 0001.
                case DateTime d: return d == DateTime.MinValue ? "" : d.ToString("yyyy-MM-dd HH:mm:ss");
                // Lowercase "true"/"false" matches the option values written by the Switch case in
                // Input and the test in ShowText.
                case bool b: return b ? "true" : "false";
                // Invariant culture keeps '.' as the decimal separator, which matches how
                // InputValidator parses numbers.
                default: return Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// 查看时显示的文字（选项显示其标题）
        /// </summary>
        public string ShowText(string value)
        {
            // Matching is exact and case-sensitive. With no match, the default tuple has a null
            // title, so the code goes on to the Switch check. GetParam runs on every call, so a
            // method-call param invokes that method each time.
            var o = Options(GetParam()).FirstOrDefault(x => x.value == value);
            if (o.title != null) return o.title;
            // With onShow "On|Off", the value "true" shows "On" and any other value shows "Off";
            // an onShow without exactly one '|' shows the raw value.
            if (control == DoNetControl.Switch)
            {
                var labels = onShow.Split('|');
                return labels.Length == 2 ? (value == "true" ? labels[0] : labels[1]) : value;
            }
            return value;
        }

        /// <summary>
        /// 校验模型中该字段，返回错误提示或 null
        /// </summary>
        public string Check(object model)
        {
            // A missing property leaves p and v null and the text empty, so only the string-type
            // required check can't fire.
            var p = model?.GetType().GetProperty(name);
            var v = p?.GetValue(model);
            var full = Text(v);
            // 数值取默认值视为未填写（如未选择的 ID）
            bool unset = v != null && (v.GetType().IsPrimitive || v is decimal) && !(v is bool) && v.Equals(Activator.CreateInstance(v.GetType()));
            string text = unset ? "" : full;
            // 必填：文本为空，或选择类控件的数值未选择
            bool isSelect = control == DoNetControl.Select || control == DoNetControl.Select2 || control == DoNetControl.cascade || control == DoNetControl.ProvinceBox || control == DoNetControl.UserSelectOneAjax;
            // Required fires for a string property with blank text, or for a select-type control
            // whose number is its default. For example, a CategoryID of 0 with a Select control
            // returns the message, while 0 with a Num control goes on to input validation.
            // DateTime and nullable properties never trigger this check.
            if (!string.IsNullOrEmpty(requiredMessage) && (p?.PropertyType == typeof(string) || unset && isSelect) && string.IsNullOrWhiteSpace(text))
                return requiredMessage;
            // 可不填（无必填提示）的文本留空时不做输入校验
            bool emptyOptional = p?.PropertyType == typeof(string) && text.Length == 0 && string.IsNullOrEmpty(requiredMessage) && inputValidator?.isRequired != true;
            // 数值规则按数值校验（bool 按 1/0），其他按文本
            var input = inputValidator?.IsNumber == true && v is ValueType ? (v is bool b ? (b ? "1" : "0") : full) : text;
            // Numeric rules check the full text even when the number counted as unset, so with an
            // Int rule of min "1", a value of 0 is tested as "0" and fails with the rule's error.
            // A bool is tested as "1" or "0". Other rules test the blanked text, and an optional
            // empty string skips input validation.
            if (inputValidator != null && !emptyOptional && !inputValidator.IsValid(input))
                return inputValidator.error;
            // The pattern only runs on non-empty text, so leaving a field blank is handled by the
            // required check alone.
            if (regexValidator != null && text.Length > 0 && !regexValidator.IsValid(text))
                return regexValidator.error;
            return null;
        }

        /// <summary>
        /// 控件 HTML：一类控件一种输入
        /// </summary>
        public static string Input(DoNetControl control, string name, string placeholder, string value, object param, string paramText, bool disabled)
        {
            // Name, value and placeholder are HTML-encoded once here and reused by the cases
            // below.
            string n = WebUtility.HtmlEncode(name), v = WebUtility.HtmlEncode(value ?? ""), ph = WebUtility.HtmlEncode(placeholder ?? "");
            string dis = disabled ? " disabled=\"disabled\"" : "";
            var sb = new StringBuilder();
            switch (control)
            {
                case DoNetControl.TextArea:
                case DoNetControl.html:
                    sb.AppendFormat("<textarea id=\"{0}\" name=\"{0}\" placeholder=\"{1}\"{2}>{3}</textarea>", n, ph, dis, WebUtility.HtmlEncode(value ?? ""));
                    break;
                case DoNetControl.Num:
                    sb.AppendFormat("<input type=\"number\" step=\"any\" id=\"{0}\" name=\"{0}\" value=\"{1}\" placeholder=\"{2}\"{3} />", n, v, ph, dis);
                    break;
                case DoNetControl.Date:
                    sb.AppendFormat("<input type=\"text\" class=\"lr-date\" id=\"{0}\" name=\"{0}\" value=\"{1}\" placeholder=\"yyyy-MM-dd HH:mm:ss\"{2} />", n, v, dis);
                    break;
                case DoNetControl.Switch:
                    // For a switch, the placeholder carries the two labels as "on|off"; if it
                    // doesn't split into exactly two parts, the labels fall back to "是" and "否".
                    // Any value other than "true" selects the second option.
                    var labels = (placeholder ?? "").Split('|');
                    sb.AppendFormat("<select id=\"{0}\" name=\"{0}\"{1}><option value=\"true\"{2}>{3}</option><option value=\"false\"{4}>{5}</option></select>", n, dis,
                        value == "true" ? " selected=\"selected\"" : "", WebUtility.HtmlEncode(labels.Length == 2 ? labels[0] : "是"),
                        value == "true" ? "" : " selected=\"selected\"", WebUtility.HtmlEncode(labels.Length == 2 ? labels[1] : "否"));
                    break;
                case DoNetControl.Radio:
                    // The radio match ignores case, so a stored "True" still checks the "true"
                    // option.
                    foreach (var o in Options(param))
                        sb.AppendFormat("<label><input type=\"radio\" name=\"{0}\" value=\"{1}\"{2}{3} />{4}</label>", n, WebUtility.HtmlEncode(o.value),
                            string.Equals(o.value, value, StringComparison.OrdinalIgnoreCase) ? " checked=\"checked\"" : "", dis, WebUtility.HtmlEncode(o.title));
                    break;
                case DoNetControl.CheckTable:
                    // The comma list is matched item by item, so "1,3" checks options 1 and 3. The
                    // checkboxes have no name attribute and aren't posted; only the hidden input
                    // named after the field is.
                    var selected = (value ?? "").Split(',');
                    sb.AppendFormat("<div class=\"lr-checktable\" data-name=\"{0}\"><input type=\"hidden\" id=\"{0}\" name=\"{0}\" value=\"{1}\" />", n, v);
                    foreach (var o in Options(param))
                        sb.AppendFormat("<label><input type=\"checkbox\" value=\"{0}\"{1}{2} />{3}</label>", WebUtility.HtmlEncode(o.value),
                            selected.Contains(o.value) ? " checked=\"checked\"" : "", dis, WebUtility.HtmlEncode(o.title));
                    sb.Append("</div>");
                    break;
                case DoNetControl.Photo:
                case DoNetControl.多图片上传:
                case DoNetControl.InputFile:
                    // data-multiple is "true" only for multi-image upload, and data-option carries
                    // the encoded paramText. The file input has no name, so only the text input's
                    // value is posted.
                    sb.AppendFormat("<span class=\"lr-upload\" data-multiple=\"{4}\" data-option=\"{5}\"><input type=\"text\" id=\"{0}\" name=\"{0}\" value=\"{1}\" placeholder=\"{2}\"{3} /><input type=\"file\" class=\"lr-upload-file\"{3} /></span>",
                        n, v, ph, dis, control == DoNetControl.多图片上传 ? "true" : "false", WebUtility.HtmlEncode(paramText ?? ""));
                    break;
                case DoNetControl.图片查看组件:
                    // RemoveEmptyEntries skips empty segments, so "a.jpg,,b.jpg" shows two images.
                    foreach (var src in (value ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        sb.AppendFormat("<a href=\"{0}\" target=\"_blank\"><img src=\"{0}\" style=\"max-height:80px\" /></a>", WebUtility.HtmlEncode(src));
                    sb.AppendFormat("<input type=\"hidden\" id=\"{0}\" name=\"{0}\" value=\"{1}\" />", n, v);
                    break;
                case DoNetControl.只读文本框:
                    // The readonly attribute blocks edits but still posts the value, unlike the
                    // disabled attribute used elsewhere.
                    sb.AppendFormat("<input type=\"text\" id=\"{0}\" name=\"{0}\" value=\"{1}\" readonly=\"readonly\" />", n, v);
                    break;
                case DoNetControl.Select:
                case DoNetControl.Select2:
                case DoNetControl.cascade:
                case DoNetControl.ProvinceBox:
                case DoNetControl.UserSelectOneAjax:
                    // The caller must pass the resolved option data (the result of GetParam); a
                    // method-call string given here yields no options.
                    var options = Options(param);
                    // 用户选择：按会员 ID 搜索
                    if (control == DoNetControl.UserSelectOneAjax && options.Count == 0)
                    {
                        // With no options, the user picker falls back to a number input for the
                        // member ID.
                        sb.AppendFormat("<input type=\"number\" class=\"lr-user\" id=\"{0}\" name=\"{0}\" value=\"{1}\" placeholder=\"{2}\"{3} />", n, v, ph, dis);
                        break;
                    }
                    // The leading empty option uses the placeholder as its text, so choosing
                    // nothing posts an empty string. Unlike Radio, the selected match here is
                    // case-sensitive.
                    sb.AppendFormat("<select id=\"{0}\" name=\"{0}\"{1}><option value=\"\">{2}</option>", n, dis, WebUtility.HtmlEncode(placeholder ?? ""));
                    foreach (var o in options)
                        sb.AppendFormat("<option value=\"{0}\"{1}{2}>{3}</option>", WebUtility.HtmlEncode(o.value),
                            o.value == value ? " selected=\"selected\"" : "", o.disabled ? " disabled=\"disabled\"" : "", WebUtility.HtmlEncode(o.title));
                    sb.Append("</select>");
                    break;
                default:
                    // Reached by Text and its aliases, and by any number that isn't a defined
                    // control.
                    sb.AppendFormat("<input type=\"text\" id=\"{0}\" name=\"{0}\" value=\"{1}\" placeholder=\"{2}\"{3} />", n, v, ph, dis);
                    break;
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 输入校验：字符长度范围或数值范围
    /// </summary>
    public class InputValidator
    {
        public FormValidType type;
        public string min;
        public string max;
        public string error;
        public bool isRequired;
        public bool isTrim;

        /// <summary>
        /// Min and max stay strings and are parsed on each IsValid call.
        /// </summary>
        public InputValidator(FormValidType type, string min, string max, string error, bool isRequired = false, bool isTrim = false)
        {
            this.type = type; this.min = min; this.max = max; this.error = error; this.isRequired = isRequired; this.isTrim = isTrim;
        }

        /// <summary>
        /// 是否数值规则
        /// </summary>
        public bool IsNumber => type == FormValidType.Int || type == FormValidType.Decimal;

        public bool IsValid(string value)
        {
            value = value ?? "";
            if (isTrim) value = value.Trim();
            // An empty or unparseable min leaves lo at 0.
            decimal.TryParse(min, NumberStyles.Any, CultureInfo.InvariantCulture, out var lo);
            // An empty or unparseable max means there is no upper bound.
            var hasMax = decimal.TryParse(max, NumberStyles.Any, CultureInfo.InvariantCulture, out var hi);
            if (IsNumber)
            {
                // NumberStyles.Number accepts thousands separators, so "1,000" parses as 1000.
                if (!decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var d)) return false;
                // "3.0" passes as a whole number because 3.0m equals its truncation; "3.5" fails.
                if (type == FormValidType.Int && d != decimal.Truncate(d)) return false;
                return d >= lo && (!hasMax || d <= hi);
            }
            // For text rules the length is what's bounded: with min "2" and max "10", "a" fails
            // and "abc" passes. Trimming happens first when isTrim is set.
            return value.Length >= lo && (!hasMax || value.Length <= hi);
        }
    }

    /// <summary>
    /// 正则校验
    /// </summary>
    public class RegexValidator
    {
        public RegexEnum[] types;
        public string error;

        public RegexValidator(RegexEnum type, string error) : this(new[] { type }, error) { }
        public RegexValidator(RegexEnum[] types, string error) { this.types = types; this.error = error; }

        /// <summary>
        /// Only Email has a pattern; a type missing from this map, such as None, always passes.
        /// </summary>
        static readonly Dictionary<RegexEnum, string> Patterns = new Dictionary<RegexEnum, string>
        {
            { RegexEnum.Email, @"^[\w\.\-+]+@[\w\-]+(\.[\w\-]+)+$" },
        };

        /// <summary>
        /// Every listed type must match; null is tested as an empty string.
        /// </summary>
        public bool IsValid(string value) => types.All(t => !Patterns.TryGetValue(t, out var p) || Regex.IsMatch(value ?? "", p));
    }

    /// <summary>
    /// 列值的计算方法
    /// </summary>
    public class GridServiceFun
    {
        readonly Func<object, object> fun;
        GridServiceFun(Func<object, object> fun) { this.fun = fun; }
        /// <summary>
        /// Invoke casts the row to T, so passing a row of another type throws InvalidCastException.
        /// </summary>
        public static GridServiceFun Creat<T>(Func<T, object> fun) => new GridServiceFun(o => fun((T)o));
        public object Invoke(object item) => fun(item);
    }

    /// <summary>
    /// 列表列
    /// </summary>
    public class GridColumn
    {
        /// <summary>
        /// Used by GridColumnSwitch to force centered alignment.
        /// </summary>
        public const string Center = "center";
        public string title;
        public string name;
        public GridServiceFun fun;
        public bool hide;
        public string align = "left";
        public int width = 100;
        public bool isOrder;
        public bool isEncode;
        public string format;

        public GridColumn(string title, string name, GridServiceFun fun, bool hide = false, string align = "left", int width = 100, bool isOrder = false, bool isEncode = false, string format = "")
        {
            this.title = title; this.name = name; this.fun = fun; this.hide = hide; this.align = align; this.width = width; this.isOrder = isOrder; this.isEncode = isEncode; this.format = format;
        }
    }

    /// <summary>
    /// 开关列：点击时向 controller/url 提交 id 与 status
    /// </summary>
    public class GridColumnSwitch : GridColumn
    {
        public string controller;
        public string url;

        /// <summary>
        /// A switch column is always centered and never encoded, whatever the caller wants.
        /// </summary>
        public GridColumnSwitch(string controller, string title, string name, GridServiceFun fun, string url, string format, bool hide, int width, bool isOrder)
            : base(title, name, fun, hide, Center, width, isOrder, false, format)
        {
            this.controller = controller; this.url = url;
        }
    }

    /// <summary>
    /// 行按钮：url 中的 {id} 换为该行计算值
    /// </summary>
    public class GridColumnButton
    {
        public string controller;
        public GridColumnButtonType type;
        public string title;
        public string name;
        public GridServiceFun fun;
        public string icon;
        public string url;
        public string align = "center";
        public int width = 60;

        public GridColumnButton(string controller, GridColumnButtonType type, string title, string name, GridServiceFun fun, string icon, string url,
            string format = "", bool hide = false, string align = "center", int width = 60, bool isOrder = false, bool isEncode = false)
        {
            this.controller = controller; this.type = type; this.title = title; this.name = name; this.fun = fun; this.icon = icon; this.url = url; this.align = align; this.width = width;
        }
    }

    /// <summary>
    /// 列表按钮
    /// </summary>
    public class GridButton
    {
        public string controller;
        public GridButtonType type;
        public string name;
        public string title;
        public string url;
        public string icon;

        public GridButton(string controller, GridButtonType type, string name, string title, string url, string icon, string format)
        {
            this.controller = controller; this.type = type; this.name = name; this.title = title; this.url = url; this.icon = icon;
        }
    }

    /// <summary>
    /// 列表搜索项
    /// </summary>
    public class GridSearch
    {
        public DoNetControl control;
        public bool isLike;
        public string name;
        public string title;
        public int width;
        public object param;

        public GridSearch(DoNetControl control, bool isLike, string name, string title, string defaultValue = "", int width = 0, object param = null, string format = "")
        {
            this.control = control; this.isLike = isLike; this.name = name; this.title = title; this.width = width; this.param = param;
        }
    }

    /// <summary>
    /// Sku 规格表的一行
    /// </summary>
    public class SkuTableVueModel
    {
        public Dictionary<string, string> Keys { get; set; } = new Dictionary<string, string>();
        public string Sku { get; set; }
        public long? Stock { get; set; }
        public bool? Status { get; set; }
        public string Image { get; set; }
        public decimal? Price { get; set; }
        public decimal? MarketPrice { get; set; }
        public decimal? Weight { get; set; }

        /// <summary>
        /// 按字段名取值
        /// </summary>
        public object Get(string field) => GetType().GetProperty(field)?.GetValue(this);
    }

    /// <summary>
    /// 可禁用的选项
    /// </summary>
    public class ChosenDisableModel
    {
        public string Value { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Input only renders this flag as a disabled attribute in the select-type branch.
        /// </summary>
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// 勾选表的选项
    /// </summary>
    public class CheckTableList
    {
        public string Title { get; set; }
        /// <summary>
        /// Options uses ID as the option value; ParentId is not read there.
        /// </summary>
        public string ID { get; set; }
        public string ParentId { get; set; }
    }

    /// <summary>
    /// 图片裁切设置
    /// </summary>
    public class ImageCropOption
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Scale { get; set; }
    }
}
