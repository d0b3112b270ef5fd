using System.Reflection;
using System.Runtime.CompilerServices;

// 有关程序集的常规信息通过下列属性集
// 控制。更改这些属性值可修改
// 与程序集关联的信息。
[assembly: AssemblyTitle("WpfApplication1")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("WpfApplication1")]
[assembly: AssemblyCopyright("Copyright ©  2015")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// 程序集的版本信息由下面四个值组成: 
//
//      主版本
//      次版本
//      生成号
//      修订号
//
// 可以指定所有这些值，也可以使用“生成号”和“修订号”的默认值， 
// 方法是按如下所示使用“*”: :
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

[assembly: System.Windows.ThemeInfo(
    System.Windows.ResourceDictionaryLocation.None,           //主题特定资源字典所处位置
                                                              //(未在页面中找到资源时使用，
                                                              //或应用程序资源字典中找到时使用)
    System.Windows.ResourceDictionaryLocation.SourceAssembly  //常规资源字典所处位置
                                                              //(未在页面中找到资源时使用，
                                                              //、应用程序或任何主题专用资源字典中也未找到时使用)
)]
