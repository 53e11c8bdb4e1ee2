/*
 * Holds the three values a user types to unlock engineering mode and requires each one to be
 * filled in. Every setter stores its value through SetProperty and then revalidates all three
 * fields. The constructor validates once, so a new instance starts with three Required errors and
 * HasErrors is true.
 */
using BrasaZa.Infrastructure;

namespace BrasaZa.OctaneSdk.Regulatory
{
    /// <summary>
    /// The login and engineering code that unlock a reader's engineering mode. The reader checks them;
    /// here each is only required.
    /// </summary>
    public class EngineeringCredentials : ValidatableBindableBase
    {
        private const string Required = "Required.";
        private string _username;
        private string _password;
        private string _engineeringCode;

        public EngineeringCredentials()
        {
            // Without this call a new instance would report no errors until one of its fields was
            // first set.
            Validate();
        }

        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); Validate(); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); Validate(); }
        }

        public string EngineeringCode
        {
            get { return _engineeringCode; }
            set { SetProperty(ref _engineeringCode, value); Validate(); }
        }

        private void Validate()
        {
            // Passing null instead of an array clears that field's errors once it is filled.
            SetErrors(() => Username, string.IsNullOrEmpty(Username) ? new[] { Required } : null);
            SetErrors(() => Password, string.IsNullOrEmpty(Password) ? new[] { Required } : null);
            SetErrors(() => EngineeringCode, string.IsNullOrEmpty(EngineeringCode) ? new[] { Required } : null);
        }
    }
}
