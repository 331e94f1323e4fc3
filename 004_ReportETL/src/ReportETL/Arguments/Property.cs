/*
 * The base ParseArgument parses args into a CommandLine and reports true.
 */
using Common;

namespace ReportETL.Arguments
{
    public class Property
    {
        public virtual bool ParseArgument(string[] args)
        {
            CommandLine cmd = new CommandLine(args);
            return true;
        }
    }
}
