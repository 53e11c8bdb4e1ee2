/*
 * Runs commands on a reader over a secure RShell session with a 5-second timeout. Any send failure
 * or non-success reply becomes an EngineeringModeException, and Open must succeed before
 * SendCommand.
 */
using System;
using Impinj.OctaneSdk;
using BrasaZa.DataSources;
using BrasaZa.DataSources.Regulatory;
using BrasaZa.OctaneSdk.Interfaces;
using BrasaZa.OctaneSdk.Properties;

namespace BrasaZa.OctaneSdk
{
    internal class OctaneRShellClient : IRshellClient
    {
        private readonly RShellEngine _rShellEngine;
        private const int TimeoutMs = 5000;

        public OctaneRShellClient()
        {
            _rShellEngine = new RShellEngine();
        }

        public void Open(string address, string username, string password)
        {
            _rShellEngine.OpenSecureSession(address, username, password, TimeoutMs);
        }

        public void Close()
        {
            _rShellEngine.Close();
        }

        public void SendCommand(string command)
        {
            if (_rShellEngine.Send(command, out string response) == RShellCmdStatus.Success)
            {
                // Only a reply equal to Status='0,Success' after trimming whitespace counts as
                // success; any other text is thrown as the exception message.
                if (response.Trim() != "Status='0,Success'")
                {
                    throw new EngineeringModeException(response);
                }
            }
            else
            {
                //connection refused
                throw new EngineeringModeException(Resources.RShell_SendCommand_EngineeringMode_ConnectionFailed);
            }
        }
    }
}
