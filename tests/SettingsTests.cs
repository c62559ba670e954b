/*
 * Checks that IMGDData and CConfig values survive into a fresh instance through a file, where that
 * file is written, and that a failed save does not throw from the finalizer.
 */
using System;
using System.IO;
using System.Reflection;
using com.obvolor.EPCF.IMGD.Data;
using Xunit;

namespace com.obvolor.EPCF.IMGD.Tests
{
	/// <summary>
	/// 配置的保存和读取
	/// </summary>
	public class SettingsTests
	{
		[Fact]
		public void IMGDDataKeepsItsValuesAcrossInstances()
		{
			IMGDData data = new IMGDData();
			data.Init();
			data.LoginId = "user";
			data.Password = "pw";
			data.IsVPN = "0";
			// Clearing the password and setting it again checks that a value emptied once still
			// saves.
			data.Password = "";
			data.Password = "pw";

			IMGDData later = new IMGDData();
			later.Init();
			Assert.Equal(new[] { "user", "pw", "0" }, new[] { later.LoginId, later.Password, later.IsVPN });
			// The settings file sits under the app base directory in Plugin\IMGD, with the .IMGD
			// extension.
			Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugin", "IMGD", "IMGD.IMGD")));
		}

		[Fact]
		public void CConfigRoundTripsAndRemovesValues()
		{
			string strName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "test");
			CConfig config = new CConfig(strName);
			config.Open();
			config.SetProperty("Text", "一次申报");
			config.SetProperty("Bytes", new byte[] { 1, 2, 3 });
			config.SetProperty("Gone", "x");
			config.Close();

			config = new CConfig(strName);
			config.Open();
			byte[] arrBytValue;
			config.GetProperty("Bytes", out arrBytValue);
			Assert.Equal(new byte[] { 1, 2, 3 }, arrBytValue);
			Assert.Equal("一次申报", config.GetProperty("Text"));
			Assert.Equal("", config.GetProperty("Unknown"));
			config.RemoveProperty("Gone");
			config.Close();

			config = new CConfig(strName);
			config.Open();
			Assert.False(config.HaveProPerty("Gone"));
			Assert.True(config.HaveProPerty("Text"));
		}

		[Fact]
		public void CConfigSavesWhereItsPathNamesAndNeverThrowsFromItsFinalizer()
		{
			string strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			string strOldDirectory = Environment.CurrentDirectory;
			try
			{
				//只有文件名时在当前目录
				Environment.CurrentDirectory = strFolder;
				// A bare name resolves against the current directory and gets the .IMGD extension;
				// Open alone already creates the file.
				CConfig config = new CConfig("bare");
				config.Open();
				Assert.True(File.Exists(Path.Combine(strFolder, "bare.IMGD")));

				//改了路径则保存到新目录
				config = new CConfig(Path.Combine(strFolder, "old", "test"));
				// A path set before Open replaces the one given to the constructor, and the
				// missing folder is created.
				config.FilePathName = Path.Combine(strFolder, "new", "test");
				config.Open();
				Assert.True(File.Exists(Path.Combine(strFolder, "new", "test.IMGD")));

				//保存失败时析构不抛出异常
				config.SetProperty("Text", "x");
				Directory.Delete(Path.Combine(strFolder, "new"), true);
				Assert.ThrowsAny<Exception>(() => config.Close());
				// Invoke wraps any exception from the finalizer in TargetInvocationException, so
				// throwing there would fail the test.
				typeof(CConfig).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(config, null);
			}
			finally
			{
				// The current directory is process-wide, so it is restored for the other tests.
				Environment.CurrentDirectory = strOldDirectory;
			}
		}
	}
}
