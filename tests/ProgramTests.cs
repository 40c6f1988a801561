/*
 * Runs WriteRegistry.exe as a separate mono process for each case, reading its exit code and
 * standard output, then checks the registry under a test root in HKCU or HKLM. xUnit creates a new
 * instance for each test and disposes it afterwards, so Dispose removes that root from both hives
 * and every test starts with nothing under it.
 */
namespace WriteRegistry.Tests
{
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using Microsoft.Win32;
  using Xunit;

  // Each test starts WriteRegistry.exe under mono, as its parser reads the process's own command line.
  public class ProgramTests : IDisposable
  {
    private const string Root = @"Software\WriteRegistryTests";

    /// <summary>
    /// Only the exact lowercase "hklm" picks LocalMachine; anything else, such as "HKCU", opens
    /// CurrentUser.
    /// </summary>
    private static RegistryKey Hive(string name) => name == "hklm" ? Registry.LocalMachine : Registry.CurrentUser;

    private static (int, string) Run(params string[] args)
    {
      // Each argument is wrapped in double quotes, so "some data" stays one argument and ""
      // reaches the program as an empty argument.
      ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ",
        new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WriteRegistry.exe") }.Concat(args).Select(a => "\"" + a + "\"")));
      start.RedirectStandardOutput = true;
      start.UseShellExecute = false;
      using (Process process = Process.Start(start)) {
        // Output is read to the end before WaitForExit so a full pipe buffer cannot block the
        // child while the test waits for it.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
      }
    }

    public void Dispose()
    {
      // Passing false means a missing root raises no exception, so tests that write nothing still
      // dispose cleanly.
      Registry.CurrentUser.DeleteSubKeyTree(Root, false);
      Registry.LocalMachine.DeleteSubKeyTree(Root, false);
    }

    [Theory]
    [InlineData("HKCU")]
    [InlineData("hklm")]
    public void WritesTheValueUnderANewPath(string hive)
    {
      (int code, string output) = Run("-RegistryHive", hive, "-RegistryPath", Root + @"\New", "-KeyValue", "Name", "-KeyData", "some data");

      Assert.Equal(0, code);
      Assert.StartsWith("WriteRegistry Copyright(c) 2008 ZalveTor", output);
      using (RegistryKey key = Hive(hive).OpenSubKey(Root + @"\New"))
        Assert.Equal("some data", key.GetValue("Name"));
    }

    [Theory]
    [InlineData("HKCU")]
    [InlineData("hklm")]
    public void RemoveDeletesTheSubkeyTreeAndKeepsThePath(string hive)
    {
      Run("-RegistryHive", hive, "-RegistryPath", Root + @"\Gone\Deeper", "-KeyValue", "Name", "-KeyData", "x");
      string[] remove = { "-RegistryHive", hive, "-RegistryPath", Root, "-KeyValue", "Gone", "-KeyData", "x", "-Remove" };

      // Removing "Gone" under Root takes its child "Deeper" with it and leaves Root in place with
      // no subkeys. The identical second run must then fail with 255, because "Gone" no longer
      // exists.
      Assert.Equal(0, Run(remove).Item1);
      using (RegistryKey key = Hive(hive).OpenSubKey(Root))
        Assert.Empty(key.GetSubKeyNames());
      Assert.Equal(255, Run(remove).Item1);
    }

    [Fact]
    public void HelpListsTheOptionsAndExitsZeroWithoutTheRequiredOnes()
    {
      (int code, string output) = Run("-help");

      Assert.Equal(0, code);
      Assert.Contains("-RegistryHive  Specifies target registry hive, either HKLM or HKCU", output);
      Assert.DoesNotContain("Missing", output);
    }

    [Theory]
    [InlineData("Missing required option -KeyValue", "-KeyData", "x")]
    [InlineData("The value for the registry key must not be empty.", "-KeyValue", "", "-KeyData", "x")]
    [InlineData("Unknown option: -Bogus", "-KeyValue", "Name", "-KeyData", "x", "-Bogus")]
    public void BadCommandLineReportsTheErrorAndTouchesNothing(string error, params string[] more)
    {
      (int code, string output) = Run(new[] { "-RegistryHive", "HKCU", "-RegistryPath", Root }.Concat(more).ToArray());

      Assert.Equal(255, code);
      Assert.Contains(error, output);
      Assert.Null(Registry.CurrentUser.OpenSubKey(Root));
    }

    [Fact]
    public void AnUnknownHiveWritesNothingAndExitsZero()
    {
      // "HKCR" is accepted and exits 0, but nothing appears in either hive.
      Assert.Equal(0, Run("-RegistryHive", "HKCR", "-RegistryPath", Root, "-KeyValue", "Name", "-KeyData", "x").Item1);
      Assert.Null(Registry.CurrentUser.OpenSubKey(Root));
      Assert.Null(Registry.LocalMachine.OpenSubKey(Root));
    }
  }
}
