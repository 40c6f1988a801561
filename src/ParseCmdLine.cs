/*
 * Declares the command-line options that the Plossum parser fills from their attributes: four
 * required text options for the hive, path, value name and data, plus the Help and Remove
 * switches. Each text setter throws InvalidOptionValueException on null or empty input, so an
 * empty argument never reaches its backing field. Program reads these members only after Parse has
 * run.
 */
namespace WriteRegistry
{
  using Plossum.CommandLine;
  using System.Security.Principal;

  [CommandLineManager(ApplicationName="WriteRegistry", Copyright="Copyright(c) 2008 ZalveTor")]
  class ParseCmdLine
  {
    private string mRegistryPath;
    /// <summary>
    /// MinOccurs=1 makes the option required, so leaving it out gives the parser an error that
    /// Program reports through HasErrors.
    /// </summary>
    [CommandLineOption(Description="Specifies target registry path", MinOccurs=1)]
    public string RegistryPath 
    {
      get {
        return mRegistryPath;
      }
      set {
        if (string.IsNullOrEmpty(value))
					throw new InvalidOptionValueException(
						"The target registry path must not be empty.", false);
				mRegistryPath = value;
      }
    }
    private string mKeyValue;
    [CommandLineOption(Description="Specifies the key value", MinOccurs=1)]
    public string KeyValue
    {
      get {
        return mKeyValue;
      }
      set {
        if (string.IsNullOrEmpty(value))
					throw new InvalidOptionValueException(
						"The value for the registry key must not be empty.", false);
				mKeyValue = value;
      }
    }
    private string mKeyData;
    [CommandLineOption(Description="Specifies the key data", MinOccurs=1)]
    public string KeyData
    {
      get {
        return mKeyData;
      }
      set {
        if (string.IsNullOrEmpty(value))
					throw new InvalidOptionValueException(
						"The value for the registry key must not be empty.", false);
				mKeyData = value;
      }
    }
    private string mRegistryHive;
    /// <summary>
    /// The setter accepts any non-empty text; the check for HKLM or HKCU happens later in Program.
    /// </summary>
    [CommandLineOption(Description="Specifies target registry hive, either HKLM or HKCU", MinOccurs=1)]
    public string RegistryHive
    {
      get {
        return mRegistryHive;
      }
      set {
        if (string.IsNullOrEmpty(value))
					throw new InvalidOptionValueException(
						"The target registry hive must not be empty. Please use HKLM or HKCU", false);
				mRegistryHive = value;
      }
    }
    /// <summary>
    /// Plain public fields that default to false and become true when the switch appears on the
    /// command line.
    /// </summary>
    [CommandLineOption(Description="Displays this help information")]
    public bool Help = false;
    [CommandLineOption(Description="Option to remove an HKLM or HKCU registry key")]
    public bool Remove = false;
  }
}
