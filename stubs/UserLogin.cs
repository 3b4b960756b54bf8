// Stand-in for the vendor hotline's unlock check (UserLogin). The real check and its keys cannot
// be had here, so this stand-in refuses every password.
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Data;

namespace VELVORA.Core.Data
{
    public class UserLogin
    {
        public UserLogin(IDbConnector connector, IUserCommunicator communicator)
        {
        }

        public bool CheckPassword(string user, string password)
        {
            return false;
        }
    }
}
