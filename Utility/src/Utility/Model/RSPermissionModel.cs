/*
 * Pairs a name, stored through the inherited Name, with an RSPermission value; both are set at
 * construction.
 */
using Utility.Enums;

namespace Utility.Model
{
    public class RSPermissionModel : IDModel
    {
        private RSPermission _RSPermission;

        public RSPermissionModel(string name, RSPermission _rsPermission)
        {
            Name = name;
            RSPermission = _rsPermission;
        }
        public RSPermission RSPermission
        {
            get { return _RSPermission; }
            set { _RSPermission = value; }
        }
    }
}
