namespace Lanravia
{
    /// <summary>
    /// 已登录的身份
    /// </summary>
    public class AuthorizeIdentity<T> where T : class
    {
        public AuthorizeIdentity(T userModel)
        {
            UserModel = userModel;
        }

        /// <summary>
        /// 登录的用户（管理员 PermissionsAdmin 或会员 MemberUsers）
        /// </summary>
        public T UserModel { get; }
    }
}
