/*
 * Holds user identity values (user name, display name, email, customer ID and device ID) as five
 * unchecked string properties; each stays null until it is set, and none raises change
 * notification.
 */
namespace Utility.Model
{
    public class OAuthModel
    {

        /// <summary>
        /// Fields are private by default in C#, so each is read and written only through the
        /// matching property below.
        /// </summary>
        string _Username;
        string _DisplayName;
        string _Email;
        string _CustomerID;
        string _DeviceID;

        public string Username
        {
            get { return _Username; }
            set { _Username = value; }
        }

        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        public string CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        public string DeviceID
        {
            get { return _DeviceID; }
            set { _DeviceID = value; }
        }
    }
}
