// Stand-in for the engineering account sign-in service the main window sends an account to. The
// project holds no such accounts and has no such service, so it refuses every account.
namespace AccountSignIn
{
    using System.Threading.Tasks;

    public class SignInService
    {
        /// <summary>
        /// True when the service accepts the account; this stand-in never does.
        /// </summary>
        public Task<bool> SignInAsync(string username, string password) => Task.FromResult(false);
    }
}
