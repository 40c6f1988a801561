// Stand-in for the Plossum.CommandLine library, which no package registry serves: a small working
// replacement with only the members that WriteRegistry calls, written from those callers.
namespace Plossum.CommandLine
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Text;

  public class CommandLineManagerAttribute : Attribute
  {
    public string ApplicationName { get; set; }
    public string Copyright { get; set; }
  }

  public class CommandLineOptionAttribute : Attribute
  {
    public string Description { get; set; }
    public int MinOccurs { get; set; }
  }

  public class InvalidOptionValueException : Exception
  {
    public InvalidOptionValueException(string message, bool flag) : base(message) { }
  }

  // Sets the target's options, written -Name in any case, from the process's own command line.
  public class CommandLineParser
  {
    private readonly object mTarget;

    public CommandLineParser(object target)
    {
      mTarget = target;
      UsageInfo = new UsageInfo(target);
    }

    public UsageInfo UsageInfo { get; private set; }

    public bool HasErrors => UsageInfo.Errors.Count > 0;

    public void Parse()
    {
      string[] args = Environment.GetCommandLineArgs();
      Dictionary<MemberInfo, int> given = new Dictionary<MemberInfo, int>();
      for (int i = 1; i < args.Length; i++) {
        MemberInfo option = UsageInfo.Options.Find(
          m => string.Equals("-" + m.Name, args[i], StringComparison.OrdinalIgnoreCase));
        if (option == null) {
          UsageInfo.Errors.Add("Unknown option: " + args[i]);
          continue;
        }
        int count;
        given[option] = given.TryGetValue(option, out count) ? count + 1 : 1;
        FieldInfo field = option as FieldInfo;
        try {
          // A field option is a bool that takes no value; a property takes the next argument, or null.
          if (field != null)
            field.SetValue(mTarget, true);
          else
            ((PropertyInfo)option).SetValue(mTarget, i + 1 < args.Length ? args[++i] : null, null);
        } catch (TargetInvocationException e) when (e.InnerException is InvalidOptionValueException) {
          UsageInfo.Errors.Add(e.InnerException.Message);
        }
      }
      foreach (MemberInfo option in UsageInfo.Options) {
        int count;
        given.TryGetValue(option, out count);
        if (count < UsageInfo.Attribute(option).MinOccurs)
          UsageInfo.Errors.Add("Missing required option -" + option.Name);
      }
    }
  }

  public class UsageInfo
  {
    private readonly CommandLineManagerAttribute mManager;
    internal readonly List<MemberInfo> Options = new List<MemberInfo>();
    internal readonly List<string> Errors = new List<string>();

    internal UsageInfo(object target)
    {
      mManager = target.GetType().GetCustomAttribute<CommandLineManagerAttribute>();
      foreach (MemberInfo member in target.GetType().GetMembers())
        if (Attribute(member) != null)
          Options.Add(member);
    }

    internal static CommandLineOptionAttribute Attribute(MemberInfo member) =>
      member.GetCustomAttribute<CommandLineOptionAttribute>();

    public string GetHeaderAsString(int width) => Wrap(new[] { mManager.ApplicationName + " " + mManager.Copyright }, width);

    public string GetOptionsAsString(int width) =>
      Wrap(Options.ConvertAll(m => "-" + m.Name + "  " + Attribute(m).Description), width);

    public string GetErrorsAsString(int width) => Wrap(Errors, width);

    // Breaks each text at spaces into lines of at most width characters where it can.
    private static string Wrap(IEnumerable<string> texts, int width)
    {
      StringBuilder result = new StringBuilder();
      foreach (string text in texts) {
        string line = null;
        foreach (string word in text.Split(' ')) {
          if (line != null && line.Length + 1 + word.Length > width) {
            result.AppendLine(line);
            line = "  " + word;
          } else {
            line = line == null ? word : line + " " + word;
          }
        }
        result.AppendLine(line);
      }
      return result.ToString().TrimEnd();
    }
  }
}
