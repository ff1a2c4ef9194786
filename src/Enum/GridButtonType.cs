namespace Lanravia.Enum
{
    /// <summary>
    /// 列表顶部按钮类型
    /// 各处代码写法不一，按按钮行为归类，每类一个值，其余写法为别名（同值）。
    /// </summary>
    public enum GridButtonType
    {
        /// <summary>
        /// 弹出窗口打开页面（如添加）
        /// </summary>
        Window = 0,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        Add = Window,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        pop = Window,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        按钮式 = Window,

        /// <summary>
        /// 确认后将选中行以 Ajax 提交到接口（如删除、排序、复制）
        /// </summary>
        Post = 1,
        /// <summary>
        /// Ajax 提交（别名）
        /// </summary>
        Ajax = Post,
        /// <summary>
        /// Ajax 提交（别名）
        /// </summary>
        ajax = Post,
        /// <summary>
        /// Ajax 提交（别名）
        /// </summary>
        ToServer = Post,
        /// <summary>
        /// Ajax 提交（别名）
        /// </summary>
        GridServiceJson = Post,
        /// <summary>
        /// 批量提交（别名）
        /// </summary>
        Multiple = Post,
        /// <summary>
        /// 批量提交（别名）
        /// </summary>
        批量操作 = Post,
        /// <summary>
        /// 对话框确认后提交（别名）
        /// </summary>
        对话框式 = Post,

        /// <summary>
        /// 普通链接，在当前页跳转
        /// </summary>
        Url = 2,
    }

    /// <summary>
    /// 列表行内按钮类型
    /// 各处代码写法不一，按按钮行为归类，每类一个值，其余写法为别名（同值）。
    /// </summary>
    public enum GridColumnButtonType
    {
        /// <summary>
        /// 弹出窗口打开页面（如修改、查看）
        /// </summary>
        Window = 0,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        Windows = Window,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        对话框式 = Window,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        Open = Window,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        Edit = Window,
        /// <summary>
        /// 弹出窗口打开页面（别名）
        /// </summary>
        Button = Window,
        /// <summary>
        /// 弹出窗口打开页面（别名，页面以 Ajax 加载）
        /// </summary>
        Ajax = Window,

        /// <summary>
        /// 将本行数据以 Ajax 提交到接口（如上移/下移）
        /// </summary>
        Action = 1,
        /// <summary>
        /// Ajax 提交（别名）
        /// </summary>
        提交式 = Action,

        /// <summary>
        /// 普通链接，在当前页跳转
        /// </summary>
        url = 2,
        /// <summary>
        /// 普通链接（别名）
        /// </summary>
        a = url,
    }
}
