// Stand-in for the reader SDK's remote shell client, against the simulated reader. A session opens when the reader is
// reachable (it has a description). Engineering mode is a credential check on the device: `config rfid eng <code>` is
// refused for every code (the reply is an error status). No code is computed or accepted anywhere.
using System;

namespace Impinj.OctaneSdk
{
    public enum RShellCmdStatus { Success, Failed }

    public class RShellEngine
    {
        private string _address;

        /// <summary>Logs in to the reader's shell; Failed when the reader cannot be reached.</summary>
        public RShellCmdStatus OpenSecureSession(string address, string username, string password, int timeoutMs)
        {
            _address = null;
            try
            {
                SimulatedReader.Find(address);
            }
            catch (OctaneSdkException)
            {
                return RShellCmdStatus.Failed;
            }
            _address = address;
            return RShellCmdStatus.Success;
        }

        /// <summary>Sends one command line; Failed when no session is open, else the reader's reply status line.</summary>
        public RShellCmdStatus Send(string command, out string reply)
        {
            if (_address == null)
            {
                reply = string.Empty;
                return RShellCmdStatus.Failed;
            }
            string[] words = (command ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            reply = words.Length >= 3 && words[0] == "config" && words[1] == "rfid" && words[2] == "eng"
                ? "Status='1,Error: engineering code refused'"
                : "Status='2,Error: unknown command'";
            return RShellCmdStatus.Success;
        }

        public void Close()
        {
            _address = null;
        }
    }
}
