namespace Common.Entities
{
    /// <summary>
    /// 权限编码（SystemModule.xml 中的 ModuleID）
    /// </summary>
    public static class RoleAuthorizeConstant
    {
        /// <summary>
        /// 访客车辆：修改
        /// </summary>
        public const string AUTHORIZECODE_VR01010101 = "VR01010101";

        /// <summary>
        /// 访客车辆：新增
        /// </summary>
        public const string AUTHORIZECODE_VR01010102 = "VR01010102";

        /// <summary>
        /// 访客车辆：删除
        /// </summary>
        public const string AUTHORIZECODE_VR01010103 = "VR01010103";
    }
}
