using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text;
using System.Text.Json;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// 安装程序（007）：生成的 ParkSettingManageSetup.dll 携带的安装文件。
    /// The installer is a WPF program and cannot be loaded here, so its manifest resources are read from the
    /// file with System.Reflection.Metadata, and each is placed where MainWindow.DoSetup writes it.
    /// </summary>
    public class InstallerTests
    {
        private const string Prefix = "ParkSettingManageSetup.Resource.";

        /// <summary>
        /// The folder names DoSetup (DirStartWith) splits off a resource name.
        /// </summary>
        private static readonly string[] Folders = { "de", "es", "ja", "Port", "ru", "SDK", "导入模板", "导入插件", "MySqlDB", "HYCameraTool" };

        /// <summary>
        /// The installer's payload: path under the install folder, as DoSetup computes it from the resource
        /// name (every dot-part but the last two is a folder when the name starts with a listed folder,
        /// otherwise the name is a file in the install folder), and the bytes it writes there.
        /// </summary>
        private static Dictionary<string, byte[]> Payload()
        {
            Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            string setup = Path.Combine(AppContext.BaseDirectory, "ParkSettingManageSetup.dll");
            using (PEReader pe = new PEReader(File.OpenRead(setup)))
            {
                MetadataReader md = pe.GetMetadataReader();
                int resources = pe.PEHeaders.CorHeader.ResourcesDirectory.RelativeVirtualAddress;
                foreach (ManifestResourceHandle handle in md.ManifestResources)
                {
                    ManifestResource resource = md.GetManifestResource(handle);
                    string name = md.GetString(resource.Name);
                    if (!name.StartsWith(Prefix, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    string file = name.Substring(Prefix.Length);
                    string[] parts = file.Split('.');
                    if (parts.Length > 2 && Folders.Any(f => file.StartsWith(f, StringComparison.Ordinal)))
                    {
                        file = string.Join("/", parts.Take(parts.Length - 2)) + "/" + parts[parts.Length - 2] + "." + parts[parts.Length - 1];
                    }
                    BlobReader data = pe.GetSectionData(resources + (int)resource.Offset).GetReader();
                    files.Add(file, data.ReadBytes(data.ReadInt32()));
                }
            }
            return files;
        }

        /// <summary>
        /// 安装：主程序（006）连同 SystemModule.xml 与 Option.config、002 数据库升级工具连同脚本都装进安装目录，
        /// 且两个程序的 deps.json 列出的每个运行文件都在它所找的位置。
        /// </summary>
        [Fact]
        public void Setup_UnpacksCarriedProgramsWhereTheyRun()
        {
            Dictionary<string, byte[]> files = Payload();

            Assert.Contains("ParkSettingManage.exe", files.Keys);
            Assert.Contains("SystemModule.xml", files.Keys);
            Assert.Contains("DBUpdataTool.exe", files.Keys);
            Assert.Contains("DBUpdataTool.runtimeconfig.json", files.Keys);
            Assert.Contains("Option.config", files.Keys);
            Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "UpdataDBSql.xml")), Encoding.UTF8.GetString(files["UpdataDBSql.xml"]));
            Assert.DoesNotContain(files.Keys, f => f.EndsWith(".pdb", StringComparison.Ordinal));

            foreach (string program in new[] { "ParkSettingManage", "DBUpdataTool" })
            {
                using (JsonDocument deps = JsonDocument.Parse(files[program + ".deps.json"]))
                {
                    JsonElement target = deps.RootElement.GetProperty("targets").EnumerateObject().First().Value;
                    foreach (JsonProperty library in target.EnumerateObject())
                    {
                        foreach (string kind in new[] { "runtime", "native" })
                        {
                            if (library.Value.TryGetProperty(kind, out JsonElement assets))
                            {
                                foreach (JsonProperty asset in assets.EnumerateObject())
                                {
                                    Assert.Contains(Path.GetFileName(asset.Name), files.Keys);
                                }
                            }
                        }
                        if (library.Value.TryGetProperty("runtimeTargets", out JsonElement ridAssets))
                        {
                            foreach (JsonProperty asset in ridAssets.EnumerateObject())
                            {
                                Assert.Contains(asset.Name, files.Keys);
                            }
                        }
                    }
                }
            }
        }
    }
}
