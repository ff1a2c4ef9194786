namespace Lanravia.Enum
{
    /// <summary>
    /// 表单/搜索控件类型
    /// 各处代码对同一种控件写法不一，按用途归为若干类，每类一个值，其余写法为别名（同值）。
    /// 注意：同值的多个名称在 ToString() 时只会得到其中一个名称，按名称比较时请统一经 ToString() 或数值比较。
    /// </summary>
    public enum DoNetControl
    {
        /// <summary>
        /// 单行文本框
        /// </summary>
        Text = 0,
        /// <summary>
        /// 单行文本框（别名）
        /// </summary>
        TextBox = Text,
        /// <summary>
        /// 单行文本框（别名）
        /// </summary>
        text = Text,
        /// <summary>
        /// 单行文本框（别名）
        /// </summary>
        ControlText = Text,
        /// <summary>
        /// 单行文本框，不带按钮（别名）
        /// </summary>
        ControlTextBtnNo = Text,
        /// <summary>
        /// 单行文本框（别名）
        /// </summary>
        文本框 = Text,
        /// <summary>
        /// 单行文本框（别名）
        /// </summary>
        单行文本框 = Text,
        /// <summary>
        /// 单行文本框（别名）
        /// </summary>
        Input = Text,

        /// <summary>
        /// 只读文本（只显示值，不可编辑）
        /// </summary>
        只读文本框 = 1,

        /// <summary>
        /// 多行文本框
        /// </summary>
        TextArea = 2,
        /// <summary>
        /// 多行文本框（别名）
        /// </summary>
        textarea = TextArea,

        /// <summary>
        /// 可视化内容编辑器（HTML）
        /// </summary>
        html = 3,
        /// <summary>
        /// 可视化内容编辑器（别名）
        /// </summary>
        可视化内容编辑 = html,

        /// <summary>
        /// 数字输入框（整数或小数）
        /// </summary>
        Num = 4,
        /// <summary>
        /// 数字输入框（别名）
        /// </summary>
        NumberTxt = Num,
        /// <summary>
        /// 数字输入框（别名，小数）
        /// </summary>
        Decimal = Num,

        /// <summary>
        /// 下拉选择框（静态数据，参数为选项字典）
        /// </summary>
        Select = 5,
        /// <summary>
        /// 下拉选择框（别名）
        /// </summary>
        select = Select,
        /// <summary>
        /// 下拉选择框（别名，英文选项）
        /// </summary>
        selectEn = Select,
        /// <summary>
        /// 下拉选择框（别名）
        /// </summary>
        DropDownList = Select,
        /// <summary>
        /// 下拉选择框（别名）
        /// </summary>
        SelectBox = Select,
        /// <summary>
        /// 下拉选择框（别名）
        /// </summary>
        ControlSelect = Select,
        /// <summary>
        /// 下拉选择框（别名）
        /// </summary>
        下拉菜单框 = Select,
        /// <summary>
        /// 下拉选择框（别名）
        /// </summary>
        下拉列表_静态数据 = Select,

        /// <summary>
        /// 可搜索的下拉选择框（Chosen/Select2 渲染，选项可带禁用项），单选
        /// </summary>
        Select2 = 6,
        /// <summary>
        /// 可搜索的下拉选择框（别名）
        /// </summary>
        ControlChosenSelect = Select2,
        /// <summary>
        /// 可搜索的下拉选择框（别名）
        /// </summary>
        Chosen渲染式 = Select2,

        /// <summary>
        /// 级联选择（参数为返回选项列表的静态方法调用，如分类树）
        /// </summary>
        cascade = 7,

        /// <summary>
        /// 单选按钮组
        /// </summary>
        Radio = 8,
        /// <summary>
        /// 单选按钮组（别名）
        /// </summary>
        RadioBox = Radio,

        /// <summary>
        /// 开关（布尔值，提示文字为“开|关”）
        /// </summary>
        Switch = 9,
        /// <summary>
        /// 开关（别名）
        /// </summary>
        boolean = Switch,
        /// <summary>
        /// 开关（别名）
        /// </summary>
        ControlBoolSelect = Switch,

        /// <summary>
        /// 日期时间选择
        /// </summary>
        Date = 10,
        /// <summary>
        /// 日期时间选择（别名）
        /// </summary>
        Data = Date,
        /// <summary>
        /// 日期时间选择（别名）
        /// </summary>
        InputDate = Date,
        /// <summary>
        /// 日期时间选择（别名）
        /// </summary>
        ControlDateTime = Date,
        /// <summary>
        /// 日期时间选择（别名）
        /// </summary>
        datatime = Date,
        /// <summary>
        /// 日期时间选择（别名）
        /// </summary>
        日期 = Date,
        /// <summary>
        /// 日期时间选择（别名）
        /// </summary>
        时间控件 = Date,
        /// <summary>
        /// 日期时间选择（别名）
        /// </summary>
        Time = Date,

        /// <summary>
        /// 单图片上传
        /// </summary>
        Photo = 11,
        /// <summary>
        /// 单图片上传（别名）
        /// </summary>
        InputFileImage = Photo,
        /// <summary>
        /// 单图片上传（别名）
        /// </summary>
        image = Photo,

        /// <summary>
        /// 多图片上传（值为逗号分隔的地址）
        /// </summary>
        多图片上传 = 12,

        /// <summary>
        /// 图片查看（只读显示逗号分隔的图片）
        /// </summary>
        图片查看组件 = 13,

        /// <summary>
        /// 文件上传
        /// </summary>
        InputFile = 14,

        /// <summary>
        /// 复选表格（多选，值为逗号分隔）
        /// </summary>
        CheckTable = 15,

        /// <summary>
        /// 省/直辖市选择（随国家/地区联动）
        /// </summary>
        ProvinceBox = 16,
        /// <summary>
        /// 省/直辖市选择（别名）
        /// </summary>
        provinceSelect = ProvinceBox,

        /// <summary>
        /// Ajax 单选下拉框（参数为提供选项的控制器类型全名，如用户选择；参数为字典时按静态选项）
        /// </summary>
        UserSelectOneAjax = 17,
        /// <summary>
        /// Ajax 单选下拉框（别名）
        /// </summary>
        ControlChosenOne = UserSelectOneAjax,
        /// <summary>
        /// Ajax 单选下拉框（别名）
        /// </summary>
        单一选择框 = UserSelectOneAjax,
        /// <summary>
        /// Ajax 单选下拉框（别名）
        /// </summary>
        下拉列表_编辑器Ajax = UserSelectOneAjax,
    }
}
