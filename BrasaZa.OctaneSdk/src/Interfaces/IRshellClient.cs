namespace BrasaZa.OctaneSdk.Interfaces
{
    /// <summary>
    /// The command line interface for the reader exposes different functions than the LLRP interface.  This interface provides those functions.
    /// </summary>
    public interface IRshellClient
    {
        /// <summary>
        /// Opens an rShell session with the specified hostname/IP address and login credentials.
        /// </summary>
        /// <param name="address">The hostname or IP address of the reader.</param>
        /// <param name="username">The username to use when logging into the reader over RShell.</param>
        /// <param name="password">The password to use when logging into the reader over RShell.</param>
        void Open(string address, string username, string password);

        /// <summary>
        /// Closes an open RShell session.  This method has no effect if the client is not currently logged in.
        /// </summary>
        void Close();

        /// <summary>
        /// Issues an rShell command.
        /// </summary>
        /// <param name="command">The command to send.</param>
        void SendCommand(string command);
    }
}
