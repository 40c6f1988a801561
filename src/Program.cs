/*
 * Parses the arguments into a ParseCmdLine, prints the usage header, and then prints option help,
 * prints parse errors, or applies one registry change. The hive text picks LocalMachine or
 * CurrentUser, and CreateSubKey opens or creates the target path. The named value is then written
 * with the data, or with Remove the subkey named by KeyValue is deleted with all its children. The
 * exit code is 0 on success or help, and -1 on parse errors or an ArgumentException.
 */
namespace WriteRegistry
{
    using System;
    using Plossum.CommandLine;
    using System.Security.Principal;

    // The main class of the program
    class Program
    {
        // The main method. This is where the program starts
        static int Main(string[] args)
        {
          ParseCmdLine myCmdLine = new ParseCmdLine();
          CommandLineParser parser = new CommandLineParser(myCmdLine);

          parser.Parse();
          Console.WriteLine(parser.UsageInfo.GetHeaderAsString(78));
          // Help is checked before errors, so a help request exits 0 even when required options
          // are missing.
          if(myCmdLine.Help) {
            Console.WriteLine(parser.UsageInfo.GetOptionsAsString(78));
            return 0;
          }
          if(parser.HasErrors) {
            Console.WriteLine(parser.UsageInfo.GetErrorsAsString(78));
            return -1;
          }

          String registryHive = myCmdLine.RegistryHive;
          String registryPath = myCmdLine.RegistryPath;
          String keyValue = myCmdLine.KeyValue;
          String keyData  = myCmdLine.KeyData;
          bool   remove = myCmdLine.Remove;
        
          Console.WriteLine("Writing to registry path: " + registryHive + "\\" + registryPath + " , Value=" + keyValue + " , Data=" + keyData + " Remove=" + remove);
	        try {
		        // ToUpper makes the match case-insensitive, so "hklm" also selects LocalMachine. A
		        // hive other than HKLM or HKCU skips both branches and still returns 0.
		        if(registryHive.ToUpper().Equals("HKLM")) {
			        Microsoft.Win32.RegistryKey objRegKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(registryPath);
			        if(remove) {
				        // Remove treats KeyValue as a subkey name under the path, not a value
				        // name. DeleteSubKeyTree throws ArgumentException when that subkey is
				        // absent, and the catch below turns that into exit code -1.
				        objRegKey.DeleteSubKeyTree(keyValue);
			        } else {
				        // The data is passed as a string, so the value is stored as text.
				        objRegKey.SetValue(keyValue, keyData);
			        }
		        } else {
			        if(registryHive.ToUpper().Equals("HKCU")) {
				        Microsoft.Win32.RegistryKey objRegKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registryPath);
				        if(remove) {
					        objRegKey.DeleteSubKeyTree(keyValue);
				        } else {
					        objRegKey.SetValue(keyValue, keyData);
				        }

			        }
		        }
	        } catch(ArgumentException e) {
		        Console.WriteLine(e.Message);
		        return -1;
	        }
	        return 0;
        }
    }
}
