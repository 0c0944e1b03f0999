/*
 * Checks that SaveConfig creates an empty file at the path Config uses, under
 * CommonApplicationData, and that LoadConfig reads it back without throwing. Any existing file is
 * deleted first, so the file found afterwards must come from SaveConfig. Cleanup removes the
 * folder only if the test created it.
 */
using System;
using System.IO;
using ElsaviaComConfigurator;
using Xunit;

namespace ElsaviaCom.Tests.Libs
{
    public class ConfiguratorConfigTests
    {
        [Fact]
        public void SaveConfigWritesTheConfigFileThatLoadConfigLooksFor()
        {
            // the same path string Config builds
            string folder = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Config.AppFolder);
            string file = string.Format(@"{0}\{1}", folder, Config.ConfigFileName);
            bool folderExisted = Directory.Exists(folder);
            if (File.Exists(file)) File.Delete(file);
            try
            {
                var cfg = new Config();
                cfg.SaveConfig();
                Assert.True(File.Exists(file));
                Assert.Equal(0, new FileInfo(file).Length);
                cfg.LoadConfig();
            }
            finally
            {
                if (File.Exists(file)) File.Delete(file);
                if (!folderExisted && Directory.Exists(folder)) Directory.Delete(folder);
            }
        }
    }
}
