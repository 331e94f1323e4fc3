/*
 * Declares the exit codes commands return, alongside child exit codes, and the Warm, Check and Run
 * contract that Command implements.
 */
namespace BomRouteSelectorKicker
{
    using BomRouteSelectorKicker.Arguments;

    public enum ResultCode
    {
        Success = 0,

        ErrorPathNotFound = 3,

        ErrorInvalidParameter = 87
    }
}

namespace BomRouteSelectorKicker.Arguments
{
    public interface ICommand
    {
        string CommandName { get; }

        void Warm();

        bool Check();

        int Run();
    }
}
