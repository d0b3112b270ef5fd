using Framework.Common.Enums;
using System.Windows.Controls;

namespace Framework.Common.Interface
{
    /// <summary>
    /// 插件接口，所有模块需实现此接口
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// 获取模块的主界面
        /// </summary>
        /// <returns></returns>
        Control GetMainControl(ModuleKey moduleKey= ModuleKey.UnSetting);

        /// <summary>
        /// 获取模块版本
        /// </summary>
        /// <returns></returns>
        string GetVersion();

        /// <summary>
        /// 模块初始化
        /// </summary>
        void Init();

        /// <summary>
        /// 模块释放
        /// </summary>
        void Clearup();

        /// <summary>
        /// 模块类型
        /// </summary>
        /// <returns></returns>
        string GetModuleType();
    }
}
