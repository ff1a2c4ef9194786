namespace Lanravia
{
    /// <summary>
    /// 数据模型标记接口（字段设置、全局设置等可配置模型实现它）
    /// </summary>
    public interface IModels
    {
    }
}
