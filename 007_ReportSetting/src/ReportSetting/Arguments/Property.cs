/*
 * Wraps the command-line arguments in a CommandLine object and returns true; subclasses can
 * override the parsing.
 */
using Common;

namespace ReportSetting.Arguments
{
    public class Property
    {
        public Property()
        {
        }

        public virtual bool ParseArgument(string[] args)
        {
            CommandLine cmd = new CommandLine(args);
            return true;
        }
    }
}
